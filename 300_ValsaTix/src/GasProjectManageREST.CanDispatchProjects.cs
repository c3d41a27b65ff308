/*
 * Serves installation approval and dispatch requests: creating, updating and deleting base project
 * records, starting the project creation flow, listing a user's approval and dispatchable
 * projects, and importing EAS project data. Every method builds a new CaseManageOper and copies
 * its out status code and error text into the response. Write operations wrap their single integer
 * or string result in the getMe list. List queries convert paging text to integers and echo the
 * total row count and the requested page index.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {

        #region 安装报批-手工录入干管信息

        /// <summary>
        /// Creates a base project record from the posted approval object; the integer the operation
        /// returns becomes the only element of getMe.
        /// </summary>
        public Results<int> CreateFreshGasProejct(ProjectApproval pap)
        {
            string outCode = "";
            string outInfo = "";
            Results<int> result = new Results<int>();
            CaseManageOper cmo = new CaseManageOper();
            int returnValue = cmo.CreateFreshProejct(pap, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            // Add is called directly on getMe, so this relies on Results<int> starting with a
            // non-null list.
            result.getMe.Add(returnValue);
            return result;
        }
        /// <summary>
        /// Same shape as creation, but routed to UpdateBaseProjectInfos; callers judge the outcome
        /// from statusCode and errMsg as well as from the returned integer.
        /// </summary>
        public Results<int> UpdateBaseProejctInfos(ProjectApproval pap)
        {
            string outCode = "";
            string outInfo = "";
            Results<int> result = new Results<int>();
            CaseManageOper cmo = new CaseManageOper();
            int returnValue = cmo.UpdateBaseProjectInfos(pap, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;
        }
        #endregion

        #region 安装报批-工程列表
        /// <summary>
        /// Approval project list for one user. The extra filter string goes through untouched after
        /// the date range, which is the only difference from the dispatch list below.
        /// </summary>
        public Results<ProjectApproval> GetUserApprovalCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string filter)
        {
            Results<ProjectApproval> result = new Results<ProjectApproval>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // A parse failure leaves 0, so a pageSize of "ten" reaches the query as 0.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetSomeOneApprovalProjectInfo(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, filter, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            // currentPageIndex is the request's own index after parsing, not a value the query
            // confirmed.
            result.currentPageIndex = intPageIndex;
            return result;
        }
        #endregion

        #region 派遣工程列表
        /// <summary>
        /// Lists the cases the user may dispatch, using the same paging conversion and the same
        /// filters as the approval list, minus the extra filter.
        /// </summary>
        public Results<ProjectCaseInfo> GetCanDispatchCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetSomeOneCanDispatchProjectInfo(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        #endregion

        #region 安装报批-删除基础工程信息
        /// <summary>
        /// Deletion takes the whole approval object rather than a bare ID, so the caller posts the
        /// record it read.
        /// </summary>
        public Results<int> DeleteBaseGasProejct(ProjectApproval pap)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();

            int returnValue = cmo.DeleteBaseProjectInfo(pap, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;
        }

        #endregion


        #region 安装报批-工程投运
        /// <summary>
        /// Starts the project creation flow for the posted record; the integer result goes into
        /// getMe alongside the status pair.
        /// </summary>
        public Results<int> BeginProjectCreateFlow(ProjectApproval pap)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            int returnValue = cmo.StartProjectCreateFlow(pap, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;
        }
        #endregion

        #region 安装报批-导入EAS工程信息

        /// <summary>
        /// Lists EAS projects offered for import, filtered and paged like the other project lists.
        /// The operation method is GetEasProjectsGivenByPartA.
        /// </summary>
        public Results<ProjectApproval> GetImportProjectsByGiven(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectApproval> result = new Results<ProjectApproval>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetEasProjectsGivenByPartA(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Refreshes OA/EAS data for the user. The operation returns a string, which becomes the
        /// single element of getMe before the status pair is copied.
        /// </summary>
        public Results<string> UpdateOAEasData(string userID)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            string returnValue = cmo.UpdateOAEasData(userID, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Imports a batch of chosen EAS projects in one call; the operation returns a single
        /// integer for the whole list.
        /// </summary>
        public Results<int> BeginImportEasProjectInfo(List<ProjectApproval> listInfo)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            int returnValue = cmo.ImportGivenEasProjectsInfo(listInfo, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion
    }
}
