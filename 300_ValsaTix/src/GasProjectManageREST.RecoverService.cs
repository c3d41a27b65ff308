/*
 * Handles project restart (recovery): a paged list of restart projects, saving and updating a
 * ProjectRestart record, creating its flow, and fetching the latest restart record for a case.
 * Every call goes through a fresh RecoverManageOper and copies its out status code and error text
 * into the envelope.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {

        #region 恢复管理

        /// <summary>
        /// taskName narrows the list alongside the usual filters.
        /// </summary>
        public Results<StartProjectInfo> GetAllSecondRestartProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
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
            RecoverManageOper cmo = new RecoverManageOper();
            result.getMe = cmo.GetAllSecondRestartProject(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Saves a restart record; the integer result becomes the only getMe element.
        /// </summary>
        public Results<int> InsertPrjRestart(string userID, ProjectRestart pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            RecoverManageOper vmo = new RecoverManageOper();
            int returnValue = vmo.InsertPrjRestart(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Creates the restart flow, and the string result is wrapped in getMe.
        /// </summary>
        public Results<string> CreatePrjRestartFlow(string userID, ProjectRestart pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            RecoverManageOper vmo = new RecoverManageOper();
            string returnValue = vmo.CreatePrjRestartFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates a restart record with the same shape as insert.
        /// </summary>
        public Results<int> UpdatePrjRestart(string userID, ProjectRestart pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            RecoverManageOper vmo = new RecoverManageOper();
            int returnValue = vmo.UpdatePrjRestart(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// userID is accepted, but the lookup uses caseNO and projectID only.
        /// </summary>
        public Results<ProjectRestart> GetLatestPrjRestartInfo(string userID, string caseNO, string projectID)
        {
            Results<ProjectRestart> result = new Results<ProjectRestart>();
            string outCode = "";
            string outInfo = "";
            RecoverManageOper smo = new RecoverManageOper();
            // The operation's list replaces getMe.
            result.getMe = smo.GetLatestPrjRestartInfo(caseNO, projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion
}
}
