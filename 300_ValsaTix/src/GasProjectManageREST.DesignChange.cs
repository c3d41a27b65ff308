/*
 * Serves the design change workflow for construction units, supervision, market development and
 * customer branches. Each method delegates to a fresh DesignChangeOper. List calls turn paging
 * text into integers and echo the total count and page index. Update and flow-start calls wrap the
 * single integer the operation returns. Lookup calls return option lists or a dictionary directly,
 * without status fields. The construction and customer branches mirror each other, each with its
 * own get, update, start-flow and confirm methods.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 设计变更任务
        /// <summary>
        /// Projects that have had design changes. JL is an extra filter passed between approvalMan
        /// and the date range, which sets this list apart from the role and top-department lists
        /// below.
        /// </summary>
        public Results<ProjectCaseInfo> GetDesignChangedProjects(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string JL, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // A missing or non-numeric index becomes 0 and is echoed back as currentPageIndex 0.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            DesignChangeOper cmo = new DesignChangeOper();
            // The total row count comes back through the first out parameter, ahead of the status
            // pair.
            result.getMe = cmo.GetEverDesignChangedProjects(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, JL, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;

        }

        /// <summary>
        /// Projects with design changes linked to the user's role, with the same filters as above
        /// except JL.
        /// </summary>
        public Results<ProjectCaseInfo> GetRoleContactProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            DesignChangeOper cmo = new DesignChangeOper();
            result.getMe = cmo.GetUserContactDesignChangeProjects(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Saves the construction unit's design change details from the posted object. The integer
        /// and the status pair both come from this single call.
        /// </summary>
        public Results<int> ConstructionDesignChangeUpdate(ProjectDesignChange pdc) {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            DesignChangeOper cmo = new DesignChangeOper();
            int returnValue = cmo.UpdateConstructionDesignChangeInfo(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;
        }
        #endregion

        #region 设计变更施工单位任务

        /// <summary>
        /// Loads the stored construction design change for a project and case; the operation's list
        /// replaces getMe.
        /// </summary>
        public Results<ProjectDesignChange> GetConsDesignChangeSaveInfo(string userID, string projectID, string caseNO)
        {
            Results<ProjectDesignChange> result = new Results<ProjectDesignChange>();
            string outCode = "";
            string outInfo = "";
            DesignChangeOper cmo = new DesignChangeOper();
            result.getMe = cmo.GetConsDesignChangeInfo(userID, projectID, caseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Starts the construction design change flow; the outcome is reported through the integer
        /// and the status pair.
        /// </summary>
        public Results<int> ConstructionDesignChangeInFLow(ProjectDesignChange pdc) {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            DesignChangeOper cmo = new DesignChangeOper();
            int retValue = cmo.StartConstructionDesignChangeFlow(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        
        }

        /// <summary>
        /// Departments matching deptName for the project, returned as plain options with no status
        /// fields.
        /// </summary>
        public List<Option> GetDeptListOfSomeProperty(string projectID, string deptName)
        {
            List<Option> result = new List<Option>();
            DesignChangeOper cmo = new DesignChangeOper();
            result = cmo.GetDeptsLikeSomeProperty(projectID, deptName);
            return result;
        }

        /// <summary>
        /// Employees of a group who hold the given role. The empty list made first is discarded in
        /// favour of the operation's list.
        /// </summary>
        public List<Option> GetEmployeesInDept(string groupID, string role)
        {

            List<Option> result = new List<Option>();
            DesignChangeOper cmo = new DesignChangeOper();
            result = cmo.GetDeptsEmployeeWanted(groupID, role);
            return result;
        }

        /// <summary>
        /// Records the supervision department's opinion on the change; one integer plus the status
        /// pair comes back.
        /// </summary>
        public Results<int> UpdateSupervisionDeptOpinion(ProjectDesignChange pdc) {
            Results<int> result = new Results<int>();
            DesignChangeOper cmo = new DesignChangeOper();
            string outCode = "";
            string outInfo = "";
            int retValue = cmo.UpdateSupervisionOpinionInfo(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        
        }

        /// <summary>
        /// Records the construction unit's second confirmation through UpdateTwiceSureInfo.
        /// </summary>
        public Results<int> UpdateConstructionTwiceSureInfo(ProjectDesignChange pdc) {
            Results<int> result = new Results<int>();
            DesignChangeOper cmo = new DesignChangeOper();
            string outCode = "";
            string outInfo = "";
            int retValue = cmo.UpdateTwiceSureInfo(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        
        }

        /// <summary>
        /// Records market development's confirmation through UpdateMarketDevelopmentInfos.
        /// </summary>
        public Results<int> UpdateMarketDevelopmentSureInfo(ProjectDesignChange pdc) {
            Results<int> result = new Results<int>();
            DesignChangeOper cmo = new DesignChangeOper();
            string outCode = "";
            string outInfo = "";
            int retValue = cmo.UpdateMarketDevelopmentInfos(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;

        }

        /// <summary>
        /// Records the construction department's confirmation through UpdateConsDeptSureInfos.
        /// </summary>
        public Results<int> UpdateConsDeptSureInfo(ProjectDesignChange pdc)
        {
            Results<int> result = new Results<int>();
            DesignChangeOper cmo = new DesignChangeOper();
            string outCode = "";
            string outInfo = "";
            int retValue = cmo.UpdateConsDeptSureInfos(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        
        }
        #endregion

        #region 通用的施工单位的派遣的处理

        /// <summary>
        /// Paged design change tasks for construction units. projectID filters to one project and
        /// comes last, after the date range.
        /// </summary>
        public Results<ProjectDesignChange> GetConsDesignChangeTasks(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectID)
        {
            Results<ProjectDesignChange> result = new Results<ProjectDesignChange>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            DesignChangeOper cmo = new DesignChangeOper();
            // The total count returns through the first out parameter, before the status pair.
            result.getMe = cmo.GetConsDesignChangeTaskList(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, projectID, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        #endregion

        #region 服务于登录人员顶级部门对于历史列表的查询
        /// <summary>
        /// Paged design change history for the login user's top department, with the same filters
        /// as the role list.
        /// </summary>
        public Results<ProjectCaseInfo> GetLoginTopDeptContactProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            DesignChangeOper cmo = new DesignChangeOper();
            result.getMe = cmo.GetLoginUserTopDeptContactDesignChangeProjects(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }
        #endregion

        #region 客户分部封装接口

        /// <summary>
        /// Customer branch counterpart of GetConsDesignChangeSaveInfo: stored design change data
        /// for a project and case.
        /// </summary>
        public Results<ProjectDesignChange> GetCustomerDesignChangeSaveInfo(string userID, string projectID, string caseNO)
        {
            Results<ProjectDesignChange> result = new Results<ProjectDesignChange>();
            string outCode = "";
            string outInfo = "";
            DesignChangeOper cmo = new DesignChangeOper();
            result.getMe = cmo.GetCustomerDesignChangeInfo(userID, projectID, caseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Saves the customer branch's design change details; the operation's integer is wrapped
        /// with the status pair.
        /// </summary>
        public Results<int> CustomerDesignChangeUpdate(ProjectDesignChange pdc)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            DesignChangeOper cmo = new DesignChangeOper();
            int returnValue = cmo.UpdateCustomerDesignChangeInfo(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;
        }
        /// <summary>
        /// Starts the customer branch flow. The operation method called is
        /// StartCustomerDesignChangeInfo.
        /// </summary>
        public Results<int> CustomerDesignChangeInFLow(ProjectDesignChange pdc)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            DesignChangeOper cmo = new DesignChangeOper();
            int returnValue = cmo.StartCustomerDesignChangeInfo(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;

        }

        /// <summary>
        /// Records the customer department's confirmation.
        /// </summary>
        public Results<int> UpdateCustomerDeptSureInfo(ProjectDesignChange pdc)
        {
            Results<int> result = new Results<int>();
            DesignChangeOper cmo = new DesignChangeOper();
            string outCode = "";
            string outInfo = "";
            int retValue = cmo.UpdateCustomerDesignDeptInfo(pdc, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;

        }


        #endregion

        #region 客户分部的派遣的处理

        /// <summary>
        /// Paged customer branch tasks, with the same parameter list and order as the construction
        /// task list.
        /// </summary>
        public Results<ProjectDesignChange> GetCustomDesignChangeTasks(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectID)
        {
            Results<ProjectDesignChange> result = new Results<ProjectDesignChange>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            DesignChangeOper cmo = new DesignChangeOper();
            result.getMe = cmo.GetCustomerDesignChangeTasks(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, projectID, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        #endregion

        #region 供APP使用接口
        /// <summary>
        /// Design change items of a project for a given change type; unpaged, with the status pair
        /// copied.
        /// </summary>
        public Results<DesignChangeFixQueryModel> QueryProjectDesignChangeItems(string projectID, string changeType)
        {
            string outCode = "";
            string outInfo = "";
            Results<DesignChangeFixQueryModel> result = new Results<DesignChangeFixQueryModel>();
            DesignChangeOper cmo = new DesignChangeOper();
            result.getMe = cmo.GetProjectDesignChangeItems(projectID, changeType, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        #endregion

        #region 服务于UI登录人所在的顶级部门
        /// <summary>
        /// Top department info for a user as a string dictionary; no status is reported, and the
        /// empty dictionary is replaced by the operation's.
        /// </summary>
        public Dictionary<string,string> QueryUserTopDeptInfo(string userID) {
            Dictionary<string, string> result = new Dictionary<string, string>();
            DesignChangeOper cmo = new DesignChangeOper();
            result = cmo.GetUserTopDeptInfos(userID);
            return result;
        }
        #endregion
}
}
