/*
 * Serves super-user quality inspection requests: a paged list of reported projects, a paged log
 * list per project and log type, proportion numbers, and confirming a log. Everything goes through
 * a fresh QualityInspectManageOper and copies the out status pair.
 */
using System.ServiceModel.Activation;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 超级用户的工程列表和对超级用户的操作
        public Results<ProjectCaseInfo> GetQualityInspectProjectList2(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            QualityInspectManageOper cmo = new QualityInspectManageOper();
            // Reported projects, filtered and paged like the other project lists.
            result.getMe = cmo.GetQualityInspectReportedProjects2(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        public Results<EventAndLogModel> GetDifferentLogData2(string userID, string projectID, string logType, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<EventAndLogModel> result = new Results<EventAndLogModel>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            QualityInspectManageOper cmo = new QualityInspectManageOper();
            // Log rows for one project and log type.
            result.getMe = cmo.GetDifferentLogData2(userID, projectID, logType, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Proportion numbers come back as a list of integers, which replaces getMe.
        /// </summary>
        public Results<int> GetProportionNum2(string userID, string projectID, string logType)
        {
            string outCode = "";
            string outInfo = "";
            Results<int> result = new Results<int>();
            QualityInspectManageOper cmo = new QualityInspectManageOper();
            result.getMe = cmo.GetProportionNum2(userID, projectID, logType, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// btnType is passed through unchanged; the call returns status only, no data.
        /// </summary>
        public Status ConfirmLogStoring(string userID, string logID, string auditLog, string btnType) {
            Status result = new Status();
            string outCode = "";
            string outInfo = "";
            QualityInspectManageOper cmo = new QualityInspectManageOper();
            cmo.ConfirmLogStoring(userID, logID, auditLog, btnType,out outCode, out outInfo);
            result.statusCode = outCode;
            result.errMsg = outInfo;
            return result;
        }

        #endregion

    }
}
