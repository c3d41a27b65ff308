using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using TelnoDex;

namespace TordaNia
{
    /// <summary>
    /// The statistics and maintenance jobs that CaseManageREST hands to StaticManageOper, which no part holds, with the
    /// members it calls (the assessments of maintenance, drainage and facilities, the pipe transfer and partial
    /// modification statistics, the gates' history records, the code conversions of the SZGWGCGD views, the late cases'
    /// and pipe events' clean-up, the case import and the FM sync). No file of the tree shows which tables or views,
    /// columns and rules these read or write: each answers 501 Not Implemented.
    /// </summary>
    public class StaticManageOper
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public List<MaintainAssessModel> GetMaintainAssessMangeInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg) => throw Pending();
        public List<MaintainAssessModel> GetMaintainAssessMangeInfoAL(string dateFrom, string dateTo, string dept, string assess, string timeType, out string statusCode, out string errMsg) => throw Pending();
        public List<MaintainAssessModel> GetMaintainAssessMangeInfoJL(string dateFrom, string dateTo, string dept, string assess, string timeType, out string statusCode, out string errMsg) => throw Pending();
        public List<EventModal> GetMaintainAssessEventInfoJL(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string sort, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<string> GetMaintainDept(string flowName, string assess, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMaintenanceCaseOverviewInfo> GetPipeCaseListInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string assess, string timely, string timeType, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<MaintainAssessModel> GetGateAssessMangeInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMaintenanceCaseOverviewInfo> GetGateCaseListInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string eventType, string timely, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<MaintainAssessModel> GetAffiliateFacilitieMangeInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMaintenanceCaseOverviewInfo> GetFacilitieListInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string timely, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMangeModel> GetPipeTransforMangeInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMaintenanceCaseOverviewInfo> GetPipeListInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string timely, out int count, out string statusCode, out string errMsg) => throw Pending();
        public string CodeConvertInfo2(string startTime, string endTime, string viewName) => throw Pending();
        public string GatesCodeConvertInfo(string startTime, string endTime) => throw Pending();
        public string deleteLateCase() => throw Pending();
        public List<PtialStatisticModel> GetPtialStatisticMangeInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string constructName, string department, string modifyReason, string eventInfo, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<string> GetPtialStatisticMangeExportInfo(string dateFrom, string dateTo, string constructName, string department, string modifyReason, string eventInfo, out string statusCode, out string errMsg) => throw Pending();
        public List<GatesHistoryModel> FetchGatesHistoryRecord(string caseNo, out string statusCode, out string errMsg) => throw Pending();
        public void AddGatesHistoryRecord(GatesHistoryModel model, out string statusCode, out string errMsg) => throw Pending();
        public void deletePipeEventByTime(out string errMsg, out string statusCode) => throw Pending();
        public void ImportCaseInfo(string filePath, out string statusCode, out string errMsg) => throw Pending();
        public void SyncFMInFoToOperTable(out string statusCode, out string errMsg) => throw Pending();
    }
}
