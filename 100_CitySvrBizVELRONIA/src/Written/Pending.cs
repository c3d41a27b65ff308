using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CitySvr_Biz_VELRONIA.Entity;

namespace CitySvr_Biz_VELRONIA
{
    /// <summary>
    /// The rectification work orders' list and export (GetRectificationInfoList, ExportCaseBoxInfo) and
    /// the check of the leak tasks' arrival by the valve chambers' tracks (CheckByTraceForLeak), which no
    /// file holds. The orders' query is CaseMethod.GetEventBoxSql's, but it joins the GIS database's feature
    /// tables (<server>.<database>.MPDB_FCLS, MA<id>) of a server and database no setting or caller names, and
    /// takes the stations as a SQL condition whose form no caller shows; the check names no table of the
    /// tracks. They answer 501 (README.md, 100's row).
    /// </summary>
    public class CaseManageOper
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);

        public List<CaseRectificationModel> GetRectificationInfoList(int pageSize, int pageIndex, string sortFields, string direction, string userId, string station, string eventInfo,
            string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg) => throw Pending();

        public string ExportCaseBoxInfo(string userId, string station, string eventInfo, string dateFrom, string dateTo, out string statusCode, out string errMsg) => throw Pending();
    }

    public class LeakTaskArriveChecker
    {
        public ResultData<string> CheckByTrace(string day) => throw new WebFaultException(HttpStatusCode.NotImplemented);
    }
}
