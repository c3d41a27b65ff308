/*
 * Exposes the event overview, event box and export queries to callers and forwards each one
 * unchanged in meaning to a single EventManageOper instance. Every method returns oper's result as
 * it is, and statusCode and errMsg, plus totalNum where present, pass straight through as out
 * values. No state is kept apart from the shared oper, and the methods do no checking or
 * conversion of their own. Where a method's parameter order differs from oper's, the arguments are
 * reordered in the call, so a change to either signature has to be matched in both places.
 */
using System.Collections.Generic;
using TelnoDex;

namespace CityServer.ELNOTOR.DAL
{
    /// <summary>
    /// The event box of 014's service, written from its calls: each hands on to 302's event management
    /// (EventManageOper) of the same name. Their last filter (eventType, eventReportType) is read by nothing: no file
    /// shows which field of the events it names.
    /// </summary>
    public class EventManage
    {
        /// <summary>
        /// A single EventManageOper is created per EventManage and reused by all of its methods;
        /// none of them replace it.
        /// </summary>
        private readonly EventManageOper oper = new EventManageOper();

        public List<EventItem> GetEventOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,
            string eventType, out int totalNum, out string statusCode, out string errMsg)
        {
            // The arguments go in the order they were received, and the page list and total count
            // are oper's own.
            return oper.GetEventOverviewWithPaging(pageSize, pageNum, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out totalNum, out statusCode, out errMsg);
        }

        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string eventType, out string statusCode, out string errMsg)
        {
            // The filters map one to one in the same order, and oper's per-state counts are
            // returned as they are.
            return oper.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, out statusCode, out errMsg);
        }

        public string ExportEventOverviewInfo(string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string eventType,
            out string statusCode, out string errMsg)
        {
            // sysType moves ahead of station here, because oper's export takes it fourth while
            // this signature has it after sameStation.
            return oper.ExportEventOverviewInfo(sortFields, direction, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, out statusCode, out errMsg);
        }

        public List<EventItem> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string businessType, string eventState, string eventName,
            string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, string eventReportType,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // The filters keep their order, including area and timeType, and the paged list and
            // totalNum come back unchanged.
            return oper.GetEventBoxWithPaging(pageSize, pageNum, sortFields, direction, userID, businessType, eventState, eventName, eventInfo, station, reportDepart,
                reporter, dateFrom, dateTo, area, sysType, timeType, out totalNum, out statusCode, out errMsg);
        }

        public List<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart,
            string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType, string eventReportType, out string statusCode, out string errMsg)
        {
            // station does not go sixth here: it goes last, after the two out arguments, because
            // oper takes it as a trailing argument. All other filters keep their relative order.
            return oper.GetEventBoxStateNum(userID, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sysType, excludeStates,
                area, timeType, out statusCode, out errMsg, station);
        }

        public string ExportEventBoxInfo(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo,
            string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, string eventReportType,
            out string statusCode, out string errMsg)
        {
            // The arguments match oper's order one to one, and the returned string is oper's
            // export result.
            return oper.ExportEventBoxInfo(sortFields, direction, userID, sysType, businessType, eventState, eventName, eventInfo, station, reportDepart, reporter,
                dateFrom, dateTo, exludeStates, area, timeType, out statusCode, out errMsg);
        }

        public string ExportChoiceEvent(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string ChoiceEvent, string eventReportType,
            out string statusCode, out string errMsg)
        {
            // ChoiceEvent is passed through as given, after sameStation; no parsing of the chosen
            // events happens here.
            return oper.ExportChoiceEvent(sortFields, direction, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, ChoiceEvent, out statusCode, out errMsg);
        }

        public List<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName,
            string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType,
            string eventReportType, out string statusCode, out string errMsg)
        {
            // This forwards like ExportEventBoxInfo, but returns oper's list of strings instead of
            // a single string.
            return oper.ExportEventBoxInfoByType(sortFields, direction, userID, sysType, businessType, eventState, eventName, eventInfo, station, reportDepart, reporter,
                dateFrom, dateTo, exludeStates, area, timeType, out statusCode, out errMsg);
        }
    }
}
