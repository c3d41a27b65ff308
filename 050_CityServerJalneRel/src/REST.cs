/*
 * Implements IREST as a set of thin entry points. Each method parses its string arguments where
 * needed and delegates to CaseManage or EventManageOper. It then copies the returned data, record
 * count, page index, status code and error text into a Results wrapper. The paged methods share
 * one pattern: pageSize and pageIndex are parsed with int.TryParse, and the rest is passed through
 * unchanged. Status and error text come from the called operation's out parameters.
 */
namespace CityServer.JalneRel {
    using CityServer.Lawer;
    using CityServer.JalneRel.DAL;
    using System.Collections.Generic;
    using TelnoDex;
    using CityServer.JalneRel.Model;

    public class REST : IREST {
        /// <summary>
        /// Returns the first 名称 from FLOW_USERS, but returns the error text in its place whenever
        /// message is non-empty.
        /// </summary>
        public string test() {
            string message = "";
            string str2 = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out message));
            if (message != "") {
                return message;
            }
            return str2;
        }
        /// <summary>
        /// Builds a new CaseManage for each call, so no state carries over between requests.
        /// </summary>
        public Results<string> ExportImportData(string planID) {
            CaseManage manage = new CaseManage();
            return manage.ExportImportData(planID);
        }
        public Results<CaseItem> GetCaseOverdueBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string stationName, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string underTakeMan) {
            Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int rcdNum = 0;
            int pageIndex1 = 0;
            int pageSize1 = 0;
            // TryParse yields 0 for input that is not a number, so "" or "abc" becomes page 0.
            // That 0 is sent to the operation and echoed back as currentPageIndex.
            int.TryParse(pageIndex, out pageIndex1);
            int.TryParse(pageSize, out pageSize1);
            EventManageOper oper = new EventManageOper();
            results.getMe = oper.GetCaseOverdueBoxWithPaging(pageSize1, pageIndex1, sortFields, direction, sysType, stationName, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, underTakeMan, out rcdNum, out statusCode, out errMsg);
            // totalRcdNum comes from the operation's rcdNum out value, not from counting getMe.
            results.totalRcdNum = rcdNum;
            results.currentPageIndex = pageIndex1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        public Results<string> GetUndertakeMen(string sysType) {
            // The "" start values, like the "0000" in the paged methods, are always replaced,
            // because an out argument must be assigned by the callee.
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper oper = new EventManageOper();
            List<string> list = oper.GetUndertakeMen(sysType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }
        /// <summary>
        /// Takes no filters; the lists in the filedList come straight from
        /// EventManageOper.GetEventStatistic.
        /// </summary>
        public Results<filedList> GetEventStatistic() {
            string statusCode = "";
            string errMsg = "";
            Results<filedList> results = new Results<filedList>();
            EventManageOper oper = new EventManageOper();
            results.getMe = oper.GetEventStatistic(out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        public Results<YHTask> MaintenanceTask( string userID, string bizName, string dateFrom, string dateTo ,string pageSize, string pageIndex, string sortFields, string direction) {
            Results<YHTask> results = new Results<YHTask>();
            string statusCode = "0000";
            string errMsg = "";
            int rcdNum = 0;
            int pageIndex1 = 0;
            int pageSize1 = 0;
            int.TryParse(pageIndex, out pageIndex1);
            int.TryParse(pageSize, out pageSize1);
            EventManageOper oper = new EventManageOper();
            // MaintenanceTask takes the user and date filters before the paging values, unlike the
            // other paged operations.
            results.getMe = oper.MaintenanceTask(userID, bizName, dateFrom, dateTo, pageSize1, pageIndex1, sortFields, direction, out rcdNum, out statusCode, out errMsg);
            results.totalRcdNum = rcdNum;
            results.currentPageIndex = pageIndex1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        public Results<WXItem> GetCaseOverviewBoxWithWX(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            Results<WXItem> results = new Results<WXItem>();
            string statusCode = "0000";
            string errMsg = "";
            int rcdNum = 0;
            int pageIndex1 = 0;
            int pageSize1 = 0;
            int.TryParse(pageIndex, out pageIndex1);
            int.TryParse(pageSize, out pageSize1);
            EventManageOper oper = new EventManageOper();
            // reporDateFrom and reporDateTo are passed after userId, not after dateTo where they
            // sit in this method's own parameter list. Keep this order if either signature
            // changes.
            results.getMe = oper.GetCaseOverviewBoxWithWX(pageSize1, pageIndex1, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, out rcdNum, out statusCode, out errMsg);
            results.totalRcdNum = rcdNum;
            results.currentPageIndex = pageIndex1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
    }
}
