/*
 * Exposes the service's web operations by creating a new data-layer object on each call, passing
 * the request strings through, and copying the out-parameters into the returned Results. That
 * means the status into say, and for list queries the record total into totalRcdNum. Paged queries
 * turn their page strings into numbers first and echo the parsed page index. The sync operations
 * other than SyncScadaData answer HTTP 501. SyncScadaData chains two calls on one Common REST
 * instance.
 */
namespace CityServer.EvleVik
{
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;
    using CityServer.EvleVik.DAL;
    using CityServer.EvleVik.Model;

    /// <summary>
    /// The service class of the contract IREST (the part holds no file of it), written from the contract
    /// and its data layer (DAL): each operation hands its parameters on, paging numbers parsed as the
    /// sibling services parse them, and puts its status in results.say. The station-tree monitoring platform
    /// whose answers JsonModel holds is synchronized by 012's sync (the same platform and models).
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Returns the first 名称 of FLOW_USERS as a quick database check, or the helper's error text
        /// when the query fails.
        /// </summary>
        public string test()
        {
            string error = "";
            string result = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out error));
            // error starts empty, so any non-empty text left by ExecuteScalar means the query
            // failed.
            if (error != "")
            {
                return error;
            }
            return result;
        }

        public Results<CaseRepairModel> GetCaseRepairInfo(string type, string dateFrom, string dateTo)
        {
            Results<CaseRepairModel> results = new Results<CaseRepairModel>();
            string statusCode;
            string errMsg;
            // The data layer fills statusCode and errMsg through out-parameters, and they are
            // copied unchanged into say.
            results.getMe = new StatisticsOper().GetCaseRepairInfo(type, dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<CaseItemSY> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string inspectMode, string position, string caliber, string material, string leakMode, string leakPosition, string Reason)
        {
            Results<CaseItemSY> results = new Results<CaseItemSY>();
            string statusCode;
            string errMsg;
            int totalNum;
            int pageIndex1 = 0;
            int pageSize1 = 0;
            // When parsing fails, for example on null or "abc", TryParse leaves 0 in pageIndex1
            // and pageSize1, and that 0 is passed on as is.
            int.TryParse(pageIndex, out pageIndex1);
            int.TryParse(pageSize, out pageSize1);
            // The data layer takes reporDateFrom and reporDateTo after userId rather than after
            // dateTo, so the argument order here differs from this method's own signature.
            results.getMe = new EventManageOperSY().GetCaseOverviewBoxWithPaging(pageSize1, pageIndex1, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, inspectMode, position, caliber, material, leakMode, leakPosition, Reason, out totalNum, out statusCode, out errMsg);
            results.totalRcdNum = totalNum;
            // The echoed page index is the parsed number, not the request text, so a page of "abc"
            // is echoed as 0.
            results.currentPageIndex = pageIndex1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// Takes no page size or index, so currentPageIndex is left unset and only the total is
        /// copied. eventArea is passed just before the out-parameters.
        /// </summary>
        public Results<CaseItemSY> GetRepairCaseOverviewBoxWithPaging(string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string inspectMode, string position, string caliber, string material, string leakMode, string leakPosition, string Reason, string eventArea)
        {
            Results<CaseItemSY> results = new Results<CaseItemSY>();
            string statusCode;
            string errMsg;
            int totalNum;
            // The report dates again follow userId in the data layer's order, as in the paged
            // overview query.
            results.getMe = new EventManageOperSY().GetRepairCaseOverviewBoxWithPaging(sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, inspectMode, position, caliber, material, leakMode, leakPosition, Reason, eventArea, out totalNum, out statusCode, out errMsg);
            results.totalRcdNum = totalNum;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// The stations and real-time readings of the station-tree platform (url_getToken, url_stationTree,
        /// url_SensorRealTimeData of its ParamResult, ConfCenter/default/DataSync/default.json) into the
        /// monitoring database: 012's sync of that platform.
        /// </summary>
        public Status SyncScadaData()
        {
            CityServer.Common.REST common = new CityServer.Common.REST();
            Status status = common.SyncStationData();
            // The sensor readings are synced only after the station sync reports "0000". Any other
            // code, for example "1001", returns the station status as is and skips the second
            // call.
            return status.statusCode != "0000" ? status : common.SyncSensorRealTimeInfo();
        }

        /// <summary>
        /// Not written: no file shows where the water users come from nor where they go (README).
        /// </summary>
        public Status SyncWaterUserInfo()
        {
            // WebFaultException makes the service answer with HTTP status 501 instead of a Status
            // body.
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// Not written: no file shows where a year's waste water figures come from nor where they go (README).
        /// </summary>
        public Status SyncWasteWater(string year)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// Not written: no file shows which messages it synchronizes nor with what (README).
        /// </summary>
        public Status SyncDuanXin()
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public Results<string> ExportGISInfoListByQuery(string layerName, string updateState, string operation, string dateFrom, string dateTo, string checkDateFrom, string checkDateTo, string citeName)
        {
            Results<string> results = new Results<string>();
            string statusCode;
            string errMsg;
            // The export returns a file reference as a string, and statusCode and errMsg come back
            // through the out-parameters.
            string file = new GisGatherOperSY().ExportGISInfoListByQuery(layerName, updateState, operation, dateFrom, dateTo, checkDateFrom, checkDateTo, citeName, out statusCode, out errMsg);
            // A blank or null result adds nothing, so getMe holds either one entry or none, while
            // the status is still copied.
            if (!string.IsNullOrWhiteSpace(file))
            {
                results.getMe.Add(file);
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<TelnoDex.GisInfoModel> GetGISInfoList(string pageSize, string pageIndex, string sortFields, string direction, string layerName, string updateState, string info, string operation, string dateFrom, string dateTo, string checkDateFrom, string checkDateTo, string userID, string citeName)
        {
            Results<TelnoDex.GisInfoModel> results = new Results<TelnoDex.GisInfoModel>();
            string statusCode;
            string errMsg;
            int totalNum;
            int pageIndex1 = 0;
            int pageSize1 = 0;
            // As in the case overview, unparsable paging text becomes 0 before the call.
            int.TryParse(pageIndex, out pageIndex1);
            int.TryParse(pageSize, out pageSize1);
            // The data layer takes the parameters in the same order as this method, with userID
            // and citeName last.
            results.getMe = new GisGatherOperSY().GetGISInfoList(pageSize1, pageIndex1, sortFields, direction, layerName, updateState, info, operation, dateFrom, dateTo, checkDateFrom, checkDateTo, userID, citeName, out totalNum, out statusCode, out errMsg);
            results.totalRcdNum = totalNum;
            results.currentPageIndex = pageIndex1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<TelnoDex.EventItemState> GetGISInfoListNum(string updateState, string info, string operation, string dateFrom, string dateTo, string checkDateFrom, string checkDateTo, string userID, string editType, string citeName)
        {
            Results<TelnoDex.EventItemState> results = new Results<TelnoDex.EventItemState>();
            string statusCode;
            string errMsg;
            // Returns the counts per state with no paging and no total, so only the list and the
            // status are filled.
            results.getMe = new GisGatherOperSY().GetGISInfoListNum(updateState, info, operation, dateFrom, dateTo, checkDateFrom, checkDateTo, userID, editType, citeName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
    }
}
