/*
 * Handles construction self-inspection reports and inspection flow queries. Insert, update and
 * start pass the user ID and the posted ConstructInspectInfo to ConstructInspectOper and wrap its
 * single return value. The report and detail getters wrap one model per case number. Flow and
 * exception lists come from CaseManageOper, and only the all-flows query is paged. Every method
 * copies the operation's out status code and error text into the response.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 提交自检报告
        /// <summary>
        /// Saves a new self-inspection record; the operation's integer becomes the only getMe
        /// element.
        /// </summary>
        public Results<int> InsertConstructInspect(string userID, ConstructInspectInfo pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            ConstructInspectOper constructInspectOper = new ConstructInspectOper();
            int returnValue = constructInspectOper.InsertConstructInspect(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates a record with the same call pattern as insert: user ID and posted model in, one
        /// integer and the status pair out.
        /// </summary>
        public Results<int> UpdateConstructInspect(string userID, ConstructInspectInfo pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            ConstructInspectOper constructInspectOper = new ConstructInspectOper();
            int returnValue = constructInspectOper.UpdateConstructInspect(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Starts the inspection flow. The operation returns a string rather than an integer, and
        /// that string is wrapped in getMe.
        /// </summary>
        public Results<string> StartConstructInspect(string userID, ConstructInspectInfo pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            ConstructInspectOper constructInspectOper = new ConstructInspectOper();
            string returnValue = constructInspectOper.StartConstructInspect(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }


        /// <summary>
        /// Looks up the report by case number. One model is always added to getMe, so the list has
        /// one element even when the model is null.
        /// </summary>
        public Results<ConstructInspectInfo> GetReportConstructInspect(string CaseNO)
        {
            Results<ConstructInspectInfo> result = new Results<ConstructInspectInfo>();
            string outCode = "";
            string outInfo = "";
            ConstructInspectOper cio = new ConstructInspectOper();
            ConstructInspectInfo returnModel = cio.GetReportConstructInspect(CaseNO, out outCode, out outInfo);
            result.getMe.Add(returnModel);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Detail view by case number, wrapped the same way as the report, one object in a
        /// one-element list.
        /// </summary>
        public Results<ConstructInspectDetailInfo> GetConstructInspectDetail(string CaseNO)
        {
            Results<ConstructInspectDetailInfo> result = new Results<ConstructInspectDetailInfo>();
            string outCode = "";
            string outInfo = "";
            ConstructInspectOper cio = new ConstructInspectOper();
            ConstructInspectDetailInfo returnModel = cio.GetConstructInspectDetail(CaseNO, out outCode, out outInfo);
            result.getMe.Add(returnModel);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Exception list filtered by process, feedback person, feedback date range, launcher and
        /// launch date range. All filters travel as text, and the operation's list replaces getMe.
        /// </summary>
        public Results<ConstructInspectExInfo> GetConstructInspectExList(string projectID, string process, string feedBackManID, string fbDateFrom, string fbDateTo,string launchManID,string launchDateFrom,string launchDateTo)
        {
            Results<ConstructInspectExInfo> result = new Results<ConstructInspectExInfo>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetConstructInspectExList(projectID, process, feedBackManID, fbDateFrom, fbDateTo, launchManID, launchDateFrom, launchDateTo, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;

        }

        /// <summary>
        /// All inspection flows for one project, with no paging and no other filters.
        /// </summary>
        public Results<ProjectInspectFlowInfo> QueryProjectInspectFlows(string projectID)
        {
            Results<ProjectInspectFlowInfo> result = new Results<ProjectInspectFlowInfo>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.QueryProjectInspectFlows(projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Variant of the flow query that adds process, launcher and launch-date filters.
        /// </summary>
        public Results<ProjectInspectFlowInfo> QueryProjectInspectFlows2(string projectID, string process, string launchManID, string launchDateFrom, string launchDateTo)
        {
            Results<ProjectInspectFlowInfo> result = new Results<ProjectInspectFlowInfo>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.QueryProjectInspectFlows2(projectID, process, launchManID, launchDateFrom, launchDateTo, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Paged list of inspection flows across projects, filtered by process, flow status, user
        /// and planned date range.
        /// </summary>
        public Results<ProjectInspectFlowInfo> QueryAllProjectInspectFlows(string process, string flowStatus, string userID, string planDateFrom, string planDateTo, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectInspectFlowInfo> result = new Results<ProjectInspectFlowInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            // Unlike the other paged calls, this operation returns the total row count as its last
            // out parameter, after the status pair.
            result.getMe = cmo.QueryAllProjectInspectFlows(process, flowStatus, userID, planDateFrom, planDateTo, intPageSize, intPageIndex, sortFields, direction, out outCode, out outInfo, out totalRcdNum);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        #endregion
}
}
