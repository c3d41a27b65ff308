/*
 * Handles project delay notices: a paged list of delay projects, saving and updating a
 * ProjectDelay record, creating its flow, and fetching the latest delay record for a case. Every
 * call goes through a fresh DelayManageOper and copies its out status code and error text into the
 * envelope. Insert and update return an integer, and flow creation returns a string.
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

        #region 延迟告知
        /// <summary>
        /// taskName narrows the list in addition to the usual project name, EAS code, gas type,
        /// approver and date filters.
        /// </summary>
        public Results<StartProjectInfo> GetAllSecondDelayProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<StartProjectInfo> result = new Results<StartProjectInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            DelayManageOper cmo = new DelayManageOper();
            // The paging text has already been turned into integers, with unparsable text becoming
            // 0.
            result.getMe = cmo.GetAllSecondDelayProject(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Insert, create-flow and update all take the user ID and the posted ProjectDelay. Only
        /// flow creation returns a string instead of an integer.
        /// </summary>
        public Results<int> InsertPrjDelay(string userID, ProjectDelay pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            DelayManageOper vmo = new DelayManageOper();
            int returnValue = vmo.InsertPrjDelay(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// The string from flow creation is wrapped as the single getMe element.
        /// </summary>
        public Results<string> CreatePrjDelayFlow(string userID, ProjectDelay pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            DelayManageOper vmo = new DelayManageOper();
            string returnValue = vmo.CreatePrjDelayFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        public Results<int> UpdatePrjDelay(string userID, ProjectDelay pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            DelayManageOper vmo = new DelayManageOper();
            int returnValue = vmo.UpdatePrjDelay(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// userID is accepted as a parameter, but the lookup uses only caseNO and projectID.
        /// </summary>
        public Results<ProjectDelay> GetLatestPrjDelayInfo(string userID, string caseNO, string projectID)
        {
            Results<ProjectDelay> result = new Results<ProjectDelay>();
            string outCode = "";
            string outInfo = "";
            DelayManageOper smo = new DelayManageOper();
            // The operation returns a list, which replaces getMe.
            result.getMe = smo.GetLatestPrjDelayInfo(caseNO, projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion
    }
}
