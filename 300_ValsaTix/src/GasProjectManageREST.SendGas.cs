/*
 * Handles gas transport (send gas) tasks: inserting, updating and flow creation for a
 * ProjectTransportGasTask, and a paged task history. Every call goes through a fresh
 * SendGasManageOper and copies its out status pair.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        /// <summary>
        /// Saves a new send-gas task; the operation's integer is the only getMe element.
        /// </summary>
        public Results<int> InsertPrjSendGas(string userID, ProjectTransportGasTask pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            SendGasManageOper vmo = new SendGasManageOper();
            int returnValue = vmo.InsertPrjSendGas(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Creates the send-gas flow, and the string result is wrapped in getMe.
        /// </summary>
        public Results<string> CreatePrjSendGasFlow(string userID, ProjectTransportGasTask pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            SendGasManageOper vmo = new SendGasManageOper();
            string returnValue = vmo.CreatePrjSendGasFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            
            return result;
        }

        /// <summary>
        /// Updates a send-gas task in the same way as insert.
        /// </summary>
        public Results<int> UpdatePrjSendGas(string userID, ProjectTransportGasTask pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            SendGasManageOper vmo = new SendGasManageOper();
            int returnValue = vmo.UpdatePrjSendGas(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Paged history filtered by stage, project, case, planned start date range and case
        /// status.
        /// </summary>
        public Results<ProjectTransportGasTask> GetLatestPrjSendGasInfoWithPaging(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectTransportGasTask> result = new Results<ProjectTransportGasTask>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            SendGasManageOper cmo = new SendGasManageOper();
            // Unparsable paging text arrives here as 0.
            result.getMe = cmo.GetLatestPrjSendGasInfoWithPaging(userID, stage, projectID, CaseNO, planStartDateFrom, planStartDateTo, caseStatus, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
    }
}
