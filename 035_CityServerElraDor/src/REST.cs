/*
 * Implements IREST. Route-record calls go to LineOper, and event overview calls create an
 * EventManageOper and copy its list, status code, message and count into a Results wrapper. test
 * reads one user name, and DeleteLine marks a route record as deleted by setting 是否删除 to '1'.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data.SqlClient;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.ElraDor.Model;
using CityServer.ElraDor.DAL;
using TelnoDex;
using EventManageOper = CityServer.ElraDor.DAL.EventManageOper;
namespace CityServer.ElraDor
{
    public class REST : IREST
    {
        public string test()
        {
            string errMsg = "";
            string name = CityServer.Lawer.DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errMsg));
            // When the query reports an error, the error text is returned in place of the name.
            if (errMsg != "") return errMsg;
            return name;
        }

        public Status SaveData(LineData data)
        {
            return LineOper.SaveData(data);
        }

        public Results<LineData> GetDataList(string status, string searchInfo, string time, int pageIndex, int pageSize, string sortFields, string isDesc, string dateFrom, string dateTo, string creater, string executor)
        {
            Results<LineData> results = new Results<LineData>();

            string statusCode = "", errMsg = "";
            int totalNum;
            // The list, count, status code and message all come straight from
            // LineOper.GetDataList.
            results.getMe = LineOper.GetDataList(status, searchInfo, time, pageIndex, pageSize, sortFields, isDesc, dateFrom, dateTo, creater, executor, out totalNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.totalRcdNum = totalNum;
            return results;
        }

        public Results<LineData> AppendPath(string path, string recordId)
        {
            Results<LineData> results = new Results<LineData>();

            string statusCode = "", errMsg = "";

            LineData lineData = LineOper.AppendPath(path, recordId, out statusCode, out errMsg);
            // A returned line becomes a one-item list with a count of 1. A null result gives a
            // count of 0, and statusCode and errMsg carry the reason.
            if (lineData != null)
            {
                results.getMe.Add(lineData);
                results.totalRcdNum = 1;
            }
            else
                results.totalRcdNum = 0;

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
                string userID, string station, string businessType, string eventState,
                string eventName, string eventInfo, string reportDepart, string reporter,
                string dateFrom, string dateTo, string sameStation, string sysType, string phone)
        {
            Results<EventItem> results = new Results<EventItem>();

            //需要输出的参数
            string statusCode = "", errMsg = "";
            int totalNum = 0;
            int nPageSize = 0, nCurrentPageIndex = 0;
            // TryParse leaves 0 for empty or non-numeric text, so pageSize "abc" becomes 0. That
            // turns paging off in EventManageOper, and all matching rows are returned.
            int.TryParse(pageSize, out nPageSize);
            int.TryParse(pageIndex, out nCurrentPageIndex);

            EventManageOper oper = new EventManageOper();
            List<EventItem> items = oper.GetEventOverviewWithPaging(nPageSize, nCurrentPageIndex, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, phone, out totalNum, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = items;
            // This is the same paging condition that EventManageOper checks. Unpaged results leave
            // currentPageIndex and totalRcdNum unset.
            if (nPageSize > 0 && nCurrentPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = nCurrentPageIndex;
                results.totalRcdNum = totalNum;
            }
            return results;
        }

        //获得各个状态下事件的数量
        public Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation, string phone)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "", errMsg = "";

            EventManageOper oper = new EventManageOper();
            // The parameters are reordered here: this method takes sysType after dateTo, but
            // EventManageOper expects it right after userID.
            List<EventItemState> result = oper.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, phone, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // On failure this list is null and the status is 1004.
            results.getMe = result;
            return results;
        }

        public string DeleteLine(string id)
        {
            string r = "";

            DbPara[] paras = new DbPara[0];
            // Single quotes in the id are doubled, and a null id becomes "".
            string safeId = (id ?? "").Replace("'", "''");
            int cnt = DataBaseHelper.ExecuteNonQuery("update 线路规划记录表 set 是否删除 = '1' where ID = '" + safeId + "'", paras);
            // A count below 1 means no row was updated, so a message is returned. An empty string
            // means success.
            if (cnt < 1)
                r = "删除失败，请联系管理员！";

            return r;
        }
    }
}
