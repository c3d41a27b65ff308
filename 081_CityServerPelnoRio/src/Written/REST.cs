namespace CityServer.PelnoRio
{
    using System.Collections.Generic;
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;
    using CityServer.PelnoRio.DAL;
    using TelnoDex;

    /// <summary>
    /// The service class of the contract IREST (the part holds no file of it), written from the contract
    /// and its data layer (DAL/CaseManageOper): each operation hands its parameters on to the data layer,
    /// paging numbers parsed as the sibling services parse them, and puts its status in results.say.
    /// </summary>
    public class REST : IREST
    {
        public string test()
        {
            string error = "";
            string result = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out error));
            if (error != "")
            {
                return error;
            }
            return result;
        }

        public Results<string> GetDeptInUser(string deptName)
        {
            Results<string> results = new Results<string>();
            string statusCode;
            string errMsg;
            results.getMe = new CaseManageOper().GetDeptInUser(deptName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<StatisticsModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string deptName, string user)
        {
            Results<StatisticsModel> results = new Results<StatisticsModel>();
            string statusCode;
            string errMsg;
            results.getMe = new CaseManageOper().GetMaintainOfDetailSpssInfo(dateFrom, dateTo, deptName, user, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo(string userName, string deptName, List<string> caseNos)
        {
            Results<MaintainOfDetailSpssDetailModel> results = new Results<MaintainOfDetailSpssDetailModel>();
            string statusCode;
            string errMsg;
            results.getMe = new CaseManageOper().GetOneMaintainOfDetailSpssInfo(userName, deptName, caseNos ?? new List<string>(), out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// A patrol event sent on to the hotline system (its service reference HotlineSystemServer's
        /// setServResult): not written, as no file shows which event table it reads nor the text it sends (README).
        /// </summary>
        public string PatrolEvent2Web4(string eventID)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string handleDeptName)
        {
            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode;
            string errMsg;
            int totalNum;
            int pageIndex1 = 0;
            int pageSize1 = 0;
            int.TryParse(pageIndex, out pageIndex1);
            int.TryParse(pageSize, out pageSize1);
            results.getMe = new CaseManageOper().GetCaseOverviewBoxWithPaging(pageSize1, pageIndex1, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, handleDeptName, out totalNum, out statusCode, out errMsg);
            results.totalRcdNum = totalNum;
            results.currentPageIndex = pageIndex1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
    }
}
