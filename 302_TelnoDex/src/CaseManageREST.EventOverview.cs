/*
 * Serves case and event operations for the CaseManageREST service: overview and state-summary
 * queries, exports, state edits, flow logs, closing and deleting events, related events, reporter
 * lookups, department and handover trees, and case handling steps. Most methods create a new
 * EventManageOper, or call a static helper on EventManageOper, WorkFlowManageOper, FlowMethod or
 * Interface. They pass the caller's string arguments through, then copy the out statusCode and
 * statusInfo into a Results or Status envelope next to the returned data. The two POST entry
 * points read a url-encoded form body and forward its fields to the matching parameter-based
 * method. Paged lists parse pageSize and pageIndex from text before delegating. The methods here
 * read no instance fields, and the only SQL built in this file is the reporter lookup, which
 * quotes values with EscapeSqlValue.
 */
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Linq;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Web;
using TelnoDex.OAuth_Api_Oper;
using System.Collections.Specialized;

namespace TelnoDex
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可以同时更改代码和配置文件中的类名“CaseManageREST”。
    public partial class CaseManageREST : ICaseManageREST
    {
        #region 首页汇总
        /// <summary>
        /// POST form of the paged overview. It reads the whole body, parses it as a query string
        /// and forwards sixteen named fields to GetEventOverviewWithPaging, whose reply is returned
        /// to the client as is, with no further change.
        /// </summary>
        public CityServer.Lawer.Results<EventItem> GetEventOverviewWithPagingPost(Stream requestStream)
        {
            // The body is decoded with the system default ANSI code page, not UTF-8, so clients
            // must post form data in that encoding or non-ASCII filters will garble.
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                // ReadToEnd buffers the whole body into one string. An empty body parses to an
                // empty collection, so every argument forwarded below is then null and the target
                // method sees no filters and no paging values at all.
                string postString = reader.ReadToEnd();
                // The body is a url-encoded form, and keys that are absent come through as null to
                // the GET handler. Only the key names listed below are read.
                NameValueCollection nameValueColl = HttpUtility.ParseQueryString(postString);
                // All sixteen values are strings, so the target's parameter order has to be
                // matched by hand. Swapping two of them would still compile and would silently
                // send, for example, a station value as a business type.
                return this.GetEventOverviewWithPaging(
                    nameValueColl["pageSize"]
                    , nameValueColl["pageIndex"]
                    , nameValueColl["sortFields"]
                    , nameValueColl["direction"]
                    , nameValueColl["userID"]
                    , nameValueColl["station"]
                    , nameValueColl["businessType"]
                    , nameValueColl["eventState"]
                    , nameValueColl["eventName"]
                    , nameValueColl["eventInfo"]
                    , nameValueColl["reportDepart"]
                    , nameValueColl["reporter"]
                    , nameValueColl["dateFrom"]
                    , nameValueColl["dateTo"]
                    , nameValueColl["sameStation"]
                    , nameValueColl["sysType"]
                    );
            }
        }

        /// <summary>
        /// Returns EventItemByMonth rows for the overview filters, grouped according to groupType.
        /// The helper does the query, and this method only copies its list and its two out status
        /// values into a fresh Results envelope.
        /// </summary>
        public CityServer.Lawer.Results<EventItemByMonth> GetEventOverviewByGroupType(string groupType, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {
            CityServer.Lawer.Results<EventItemByMonth> result = new CityServer.Lawer.Results<EventItemByMonth>();
            // The empty defaults are replaced by the out arguments of the helper call, because out
            // parameters must be assigned inside that call, so these initial values never reach
            // the client.
            string statusCode = "";
            string statusInfo = "";
            // A new EventManageOper is created for each request, and nothing from it is kept after
            // the method returns.
            EventManageOper eventManageOper = new EventManageOper();
            List<EventItemByMonth> list = eventManageOper.GetEventOverviewByGroupType(groupType, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            // getMe takes the list reference the helper returned, so whatever the helper produced,
            // including an empty list, is what the client receives.
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// Overview query without paging or sorting. It takes the same twelve filters as the paged
        /// overview and returns the helper's list with its status, and it sets no page index or
        /// total count.
        /// </summary>
        public CityServer.Lawer.Results<EventItem> GetEventOverviews(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {
            CityServer.Lawer.Results<EventItem> result = new CityServer.Lawer.Results<EventItem>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            List<EventItem> list = eventManageOper.GetEventOverviews(userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }

        #endregion

        #region 扩展首页汇总
        /// <summary>
        /// Paged overview that adds caseNo and reportTime to the usual filter set. The text paging
        /// values are parsed to ints before the helper is called, and the paging fields of the
        /// envelope are set only under the rule further down.
        /// </summary>
        public CityServer.Lawer.Results<EventItem> GetEventSubprocessviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string caseNo, string reportTime)
        {
            CityServer.Lawer.Results<EventItem> result = new CityServer.Lawer.Results<EventItem>();
            string statusCode = "";
            string statusInfo = "";
            int totalCount = 0;
            int pSize = 0;
            int pIndex = 0;
            // An unparsable or missing value leaves 0, and that turns off the paging metadata
            // below.
            int.TryParse(pageSize, out pSize);
            // Worked case: pageSize "20" with pageIndex "abc" gives pSize 20 and pIndex 0. The
            // helper still receives 20, but no page index or total is returned. A value of "-1"
            // parses to -1 and likewise fails the positive test.
            int.TryParse(pageIndex, out pIndex);
            EventManageOper eventManageOper = new EventManageOper();
            // The helper receives the parsed ints rather than the original text, so it cannot tell
            // a missing pageSize from an explicit "0".
            List<EventItem> list = eventManageOper.GetEventSubprocessviewWithPaging(pSize, pIndex, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, caseNo, reportTime, out totalCount, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            // Paging metadata is returned only when size and index both parse to positive numbers
            // and a sort field is given. Otherwise currentPageIndex and totalRcdNum keep their
            // defaults, even though totalCount was computed.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pIndex;
                result.totalRcdNum = totalCount;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Looks up overview rows by outerCaseNo within the given business type and event name. The
        /// list comes back typed as EventItemV2 rather than EventItem, which lets clients of this
        /// call expect a different element shape.
        /// </summary>
        public CityServer.Lawer.Results<EventItemV2> GetEventOverviewForOuterCaseNo(string businessType, string eventName, string outerCaseNo)
        {
            CityServer.Lawer.Results<EventItemV2> result = new CityServer.Lawer.Results<EventItemV2>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOperV2 = new EventManageOper();
            List<EventItemV2> list = eventManageOperV2.GetEventOverviewForOuterCaseNo(businessType, eventName, outerCaseNo, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// Takes the full overview filter set together with one eventCode. It returns the helper's
        /// list, which may hold any number of rows, together with the helper's status.
        /// </summary>
        public CityServer.Lawer.Results<EventItem> GetEventOverviewDetailByEventCode(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string eventCode)
        {
            CityServer.Lawer.Results<EventItem> result = new CityServer.Lawer.Results<EventItem>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            List<EventItem> list = eventManageOper.GetEventOverviewDetailByEventCode(userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, eventCode, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// Paged list filtered by three date ranges (the base dateFrom and dateTo, the finish range
        /// and the auditing range), with sameStation but no sysType. Parsing and the
        /// paging-metadata rule match the other paged lists in this file.
        /// </summary>
        public CityServer.Lawer.Results<EventItem> GetEventOutLeakWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string finishDateFrom, string finishDateTo, string auditingDateFrom, string auditingDateTo, string sameStation)
        {
            CityServer.Lawer.Results<EventItem> result = new CityServer.Lawer.Results<EventItem>();
            string statusCode = "";
            string statusInfo = "";
            int totalCount = 0;
            int pSize = 0;
            int pIndex = 0;
            // Worked case: pageSize "10", pageIndex "3" and sortFields "" give pSize 10 and pIndex
            // 3, yet the blank sort field leaves currentPageIndex and totalRcdNum unset in the
            // reply.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            EventManageOper eventManageOper = new EventManageOper();
            List<EventItem> list = eventManageOper.GetEventOutLeakWithPaging(pSize, pIndex, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, finishDateFrom, finishDateTo, auditingDateFrom, auditingDateTo, sameStation, out totalCount, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            // Same rule as the other paged lists: the page index and total count are filled only
            // for a positive size and index plus a sort field.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pIndex;
                result.totalRcdNum = totalCount;
            }
            return result;
        }

        /// <summary>
        /// Returns the helper's string list for userId, with the helper's status copied into say.
        /// </summary>
        public CityServer.Lawer.Results<string> GetLeakEventReporterList(string userId)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            List<string> list = eventManageOper.GetLeakEventReporterList(userId, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// Exports the overview rows selected by these filters, ordered by sortFields and
        /// direction, and returns the helper's single string result. In every export method here
        /// sysType comes fourth, right after userID, whereas the query methods take it near the
        /// end.
        /// </summary>
        public CityServer.Lawer.Results<string> ExportEventOverviewInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // The returned string is added even when statusCode reports a failure, so getMe can
            // hold one null or empty entry. Clients should therefore read say.statusCode before
            // they use getMe[0].
            string fileServer = eventManageOper.ExportEventOverviewInfo(sortFields, direction, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            // The export yields one file location string, added as the single element of getMe.
            // This assumes Results initialises getMe to a list.
            result.getMe.Add(fileServer);
            return result;
        }
        /// <summary>
        /// Export variant that takes ChoiceEvent in addition to the overview filters and forwards
        /// it as the last non-out argument. The reply has the same one-entry shape as
        /// ExportEventOverviewInfo.
        /// </summary>
        public CityServer.Lawer.Results<string> ExportChoiceEvent(
            string sortFields,
            string direction,
            string userID,
            string sysType,
            string station,
            string businessType,
            string eventState,
            string eventName,
            string eventInfo,
            string reportDepart,
            string reporter,
            string dateFrom,
            string dateTo,
            string sameStation,
            string ChoiceEvent)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            string fileServer = eventManageOper.ExportChoiceEvent(sortFields, direction, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, ChoiceEvent, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            // As in the other exports, one element is appended to the list that Results already
            // holds, instead of a new list being assigned to getMe.
            result.getMe.Add(fileServer);
            return result;
        }

        /// <summary>
        /// Returns EventItemState rows for the OutLeak filters. It takes the same three date ranges
        /// as GetEventOutLeakWithPaging but has no paging, no sort and no sameStation parameter.
        /// </summary>
        public CityServer.Lawer.Results<EventItemState> GetEventOutLeakStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string finishDateFrom, string finishDateTo, string auditingDateFrom, string auditingDateTo)
        {
            CityServer.Lawer.Results<EventItemState> result = new CityServer.Lawer.Results<EventItemState>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            List<EventItemState> list = eventManageOper.GetEventOutLeakStateNum(userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, finishDateFrom, finishDateTo, auditingDateFrom, auditingDateTo, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// Returns the state summary for the overview filters. The method has no logic of its own
        /// beyond the argument reordering below and copying the two status values.
        /// </summary>
        public CityServer.Lawer.Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation)
        {
            CityServer.Lawer.Results<EventItemState> result = new CityServer.Lawer.Results<EventItemState>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // EventManageOper takes sysType second and sameStation last, which differs from this
            // method's parameter order. The reordering is deliberate, so keep it when editing
            // either signature.
            List<EventItemState> list = eventManageOper.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// POST form of GetEventOverviewStateNum. Twelve form fields are read by name and passed in
        /// that method's own order, with sysType before sameStation, so the reordering done inside
        /// GetEventOverviewStateNum still applies to POSTed values.
        /// </summary>
        public CityServer.Lawer.Results<EventItemState> GetEventOverviewStateNumPost(Stream requestStream)
        {
            // Uses the same form-body convention and Encoding.Default decoding as the paged
            // overview POST.
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                string postString = reader.ReadToEnd();
                // For a repeated key such as sysType=a&sysType=b, the NameValueCollection indexer
                // returns "a,b", so the target method receives the joined text rather than only
                // one of the values.
                NameValueCollection nameValueColl = HttpUtility.ParseQueryString(postString);
                return this.GetEventOverviewStateNum(
                     nameValueColl["userID"]
                    , nameValueColl["station"]
                    , nameValueColl["businessType"]
                    , nameValueColl["eventState"]
                    , nameValueColl["eventName"]
                    , nameValueColl["eventInfo"]
                    , nameValueColl["reportDepart"]
                    , nameValueColl["reporter"]
                    , nameValueColl["dateFrom"]
                    , nameValueColl["dateTo"]
                    , nameValueColl["sysType"]
                    , nameValueColl["sameStation"]
                    );
            }
        }

        #region “无图形流程”业务工单概览
        /// <summary>
        /// Paged NoFlow overview. It takes the same sixteen inputs as GetEventOverviewWithPaging,
        /// and its parsing, delegation and paging-metadata rule follow
        /// GetEventSubprocessviewWithPaging, but without caseNo and reportTime.
        /// </summary>
        public CityServer.Lawer.Results<EventItem> GetEventOverviewNoFlowWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {
            CityServer.Lawer.Results<EventItem> result = new CityServer.Lawer.Results<EventItem>();
            string statusCode = "";
            string statusInfo = "";
            int totalCount = 0;
            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            // Worked case: pageSize "0" with pageIndex "1" sends 0 and 1 to the helper. Because 0
            // fails the positive test, the reply omits currentPageIndex and totalRcdNum.
            int.TryParse(pageIndex, out pIndex);
            EventManageOper eventManageOper = new EventManageOper();
            List<EventItem> list = eventManageOper.GetEventOverviewNoFlowWithPaging(pSize, pIndex, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out totalCount, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            // Paging metadata is filled only under the same positive size, positive index and
            // sort-field condition.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pIndex;
                result.totalRcdNum = totalCount;
            }
            return result;
        }

        /// <summary>
        /// State summary for the NoFlow list. Unlike GetEventOverviewStateNum it takes no
        /// sameStation, so only the listed filters reach the helper.
        /// </summary>
        public CityServer.Lawer.Results<EventItemState> GetEventOverviewNoFlowStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType)
        {
            CityServer.Lawer.Results<EventItemState> result = new CityServer.Lawer.Results<EventItemState>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // sysType moves to second position here as well, to match the EventManageOper
            // signature.
            List<EventItemState> list = eventManageOper.GetEventOverviewNoFlowStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// NoFlow counterpart of ExportEventOverviewInfo, with the same parameter order and the
        /// same single-entry result in getMe.
        /// </summary>
        public CityServer.Lawer.Results<string> ExportEventOverviewNoFlowInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            string fileServer = eventManageOper.ExportEventOverviewNoFlowInfo(sortFields, direction, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe.Add(fileServer);
            return result;
        }
        #endregion

        /// <summary>
        /// Calls the static EventManageOper.FetchEventDepartList directly, so no helper instance is
        /// created, and the list it returns goes into getMe unchanged.
        /// </summary>
        public CityServer.Lawer.Results<string> FetchEventDepartList(string userID)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            List<string> departList = EventManageOper.FetchEventDepartList(userID);
            // The department list is always reported as successful with "0000", because the static
            // helper exposes no status.
            result.say.statusCode = "0000";
            // errMsg is fixed to an empty string, so this reply never carries a message from the
            // lookup.
            result.say.errMsg = "";
            result.getMe = departList;
            return result;
        }
        /// <summary>
        /// Same pattern as FetchEventDepartList, for a station and a userID, through the static
        /// FetchEventDepartMenList. It also reports a fixed success status with an empty message.
        /// </summary>
        public CityServer.Lawer.Results<string> FetchEventDepartMenList(string station, string userID)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            List<string> departMenList = EventManageOper.FetchEventDepartMenList(station, userID);
            // Success is hard-coded here as well.
            result.say.statusCode = "0000";
            result.say.errMsg = "";
            result.getMe = departMenList;
            return result;
        }
        /// <summary>
        /// Changes the state of one event and records an opinion. userId defaults to an empty
        /// string when the caller omits it, and the reply is only the status from the helper's
        /// EditEventState.
        /// </summary>
        public CityServer.Lawer.Status EditEventState(string eventMainTable, string eventCode, string eventID, string eventStatus, string opinion,string userId="")
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // A caller may send only eventID. The code is then looked up from the main table, and
            // an explicit eventCode always takes priority.
            if (string.IsNullOrWhiteSpace(eventCode)
                && !string.IsNullOrWhiteSpace(eventID))
            {
                // If this lookup returns a blank value, that blank code is still passed to
                // EditEventState. When both eventCode and eventID are blank, no lookup is made and
                // the blank eventCode goes through unchanged.
                eventCode = eventManageOper.GetEventCode(eventMainTable, eventID);
            }
            // From here on only the code identifies the event, because eventID itself is never
            // passed to the helper.
            eventManageOper.EditEventState(eventMainTable, eventCode, eventStatus, opinion, userId, out statusCode, out statusInfo);
            status.statusCode = statusCode;
            status.errMsg = statusInfo;
            return status;
        }
        /// <summary>
        /// Changes state for events chosen by filters (business type, state, name, info, station,
        /// department, reporter, dates, area, sysType and timeType) rather than by code. Only the
        /// helper's status is returned.
        /// </summary>
        public CityServer.Lawer.Status EditEventState2(
            string eventStatus,
            string opinion,
            string userID,
            string businessType,
            string eventState,
            string eventName,
            string eventInfo,
            string station,
            string reportDepart,
            string reporter,
            string dateFrom,
            string dateTo,
            string area,
            string sysType,
            string timeType)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // The parameter order matches the helper one for one, including station after
            // eventInfo. This differs from the overview methods, where station follows userID, so
            // keep the two orders apart when editing.
            eventManageOper.EditEventState2(
                eventStatus,
                opinion,
                userID,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                area,
                sysType,
                timeType,
                out statusCode,
                out statusInfo);
            status.statusCode = statusCode;
            status.errMsg = statusInfo;
            return status;
        }

        /// <summary>
        /// Applies one status and one opinion to several events named by two comma lists. Each
        /// table and code pair is handled by a separate EditEventState call on one shared helper
        /// instance.
        /// </summary>
        public CityServer.Lawer.Status MultiEditEventState(string eventMainTable, string eventCode,string eventStatus, string opinion,string userId)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode = "";
            string statusInfo = "";
            // eventMainTable and eventCode are parallel comma lists that pair by position. For
            // example "T1,T2" with "E1,E2" edits E1 in T1 and E2 in T2. Either argument being null
            // throws here.
            string[] eventTables = eventMainTable.Split(',');
            // Split keeps empty parts, so "T1,,T2" yields three tables. A trailing comma on only
            // one of the lists therefore produces a count mismatch.
            string[] eventCodes = eventCode.Split(',');
            // A count mismatch edits nothing and returns 4001, so a partial pairing is never
            // applied.
            if (eventTables.Length == eventCodes.Length)
            {
                EventManageOper eventManageOper = new EventManageOper();
                // Empty input is not skipped: "" splits into one empty string on each side, so one
                // edit with a blank table and a blank code is attempted.
                for (int i = 0; i < eventTables.Length; i++)
                {
                    eventManageOper.EditEventState(eventTables[i], eventCodes[i], eventStatus, opinion, userId, out statusCode, out statusInfo);
                    // The loop stops at the first failure. Earlier items stay changed and later
                    // ones are not attempted, so the status returned describes the item that
                    // stopped the loop. "0000" with an empty message is the only result treated as
                    // success.
                    if (statusCode != "0000" || statusInfo != "")
                    {
                        break;
                    }
                }
            }
            else
            {
                // No EventManageOper is created on this branch, so no data is touched before the
                // mismatch reply is returned.
                statusCode = "4001";
                statusInfo = "EX4001：事件表与编号不对应，数据存在异常，无法修改状态";
            }
            // When the counts match and the loop runs to the end without a break, the reply is the
            // status of the last edit, which passed the success test.
            status.statusCode = statusCode;
            status.errMsg = statusInfo;
            return status;
        }

        #region 事件流程日志（审计事件所走过的流程步骤）
        /// <summary>
        /// 获取事件流程日志
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        public CityServer.Lawer.Results<EventFlowItem> GetEventFlowLog(string eventCode)
        {
            CityServer.Lawer.Results<EventFlowItem> result = new CityServer.Lawer.Results<EventFlowItem>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // The call assigns both out values before it returns, so the status copied on the next
            // lines is the helper's final status for this log request.
            result.getMe = eventManageOper.GetEventFlowLog(eventCode,out statusCode,out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        /// <summary>
        /// Same as GetEventFlowLog, but it calls the helper's GetEventFlowLogForLordazo for the
        /// given eventCode and wraps the resulting EventFlowItem list in the same way.
        /// </summary>
        public CityServer.Lawer.Results<EventFlowItem> GetEventFlowLogForLordazo(string eventCode)
        {
            CityServer.Lawer.Results<EventFlowItem> result = new CityServer.Lawer.Results<EventFlowItem>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            result.getMe = eventManageOper.GetEventFlowLogForLordazo(eventCode, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        /// <summary>
        /// Passes the whole CaseInfo object to the helper and returns only the helper's status,
        /// with no data list.
        /// </summary>
        public CityServer.Lawer.Status UpdateEventFlowStatus(CaseInfo caseInfo)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            eventManageOper.UpdateEventFlowStatus(caseInfo, out statusCode, out statusInfo);
            status.statusCode = statusCode;
            status.errMsg = statusInfo;
            return status;
        }

        #endregion

        #region 事件关闭与删除(反结)

        //批量关闭同类事件
        public CityServer.Lawer.Results<string> MultiCloseSameTypeEvents(List<EventItem> list, string reason, string userId="")
        {
            // Closes the listed events with one shared reason through the helper's
            // MultiCloseSameClassEvents and returns its string list with the status. userId
            // defaults to an empty string when the caller omits it.
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            result.getMe = eventManageOper.MultiCloseSameClassEvents(list, reason,userId, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        //批量关闭同类事件
        public CityServer.Lawer.Results<string> MultiCloseSameTypeEvents2(
            string reason,
            string userID,
            string businessType,
            string eventState,
            string eventName,
            string eventInfo,
            string station,
            string reportDepart,
            string reporter,
            string dateFrom,
            string dateTo,
            string area,
            string sysType,
            string timeType)
        {
            // Filter-driven close. It uses the same selector set as EditEventState2, with a single
            // reason in place of eventStatus and opinion, and returns the helper's string list
            // together with the status.
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            result.getMe = eventManageOper.MultiCloseSameClassEvents2(
                reason,
                userID,
                businessType,
                eventState,
                eventName,
                eventInfo,
                station,
                reportDepart,
                reporter,
                dateFrom,
                dateTo,
                area,
                sysType,
                timeType, 
                out statusCode, 
                out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        //批量删除同类事件
        public CityServer.Lawer.Results<string> MultiDeleteSameTypeEvents(List<EventItem> list)
        {
            // Deletes the listed events through the helper and returns its string list with the
            // status. Unlike MultiDeleteCases, no operator ID is passed.
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            result.getMe = eventManageOper.MultiDeleteSameTypeEvents(list, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        //多个事件的删除——同类型事件
        public CityServer.Lawer.Status MultiDeleteCases(List<CaseItem> list,string operID)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // The helper receives the CaseItem list and operID, and the reply to the client is
            // built only from the helper's two out values.
            int res = eventManageOper.MultiDeleteCases(list,operID, out statusCode, out statusInfo);
            status.statusCode = statusCode;
            status.errMsg = statusInfo;
            return status;
        }

        //判断事件可否反结
        public CityServer.Lawer.Results<string> AbleDrawbackEvent(string eventCode, string uid)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // For example, a helper result of 1 is sent as getMe = ["1"], so clients must parse
            // the first entry back to a number to read the verdict.
            int res= eventManageOper.AbleDrawbackEvent(eventCode, uid, out statusCode, out statusInfo);
            // The numeric verdict is returned as text in getMe[0], and the status fields carry any
            // message.
            result.getMe.Add(res.ToString());
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        //反结事件
        public CityServer.Lawer.Status DrawbackEvent(string eventCode, string eventName, string eventMainTable, string uid)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // The client's view of the outcome consists of statusCode and errMsg alone, since the
            // Status reply has no data field.
            int res= eventManageOper.DrawbackEvent(eventCode, eventName, eventMainTable, uid, out statusCode, out statusInfo);
            status.statusCode = statusCode;
            status.errMsg = statusInfo;
            return status;
        }
        #endregion

        #region 相关事件

        //当前事件下若有部署中的子事件，则返回提示
        public CityServer.Lawer.Status IsEventHasDoingSonEvent(string eventCode, string eventName)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // Only the two out values of this call are used, so the client reads the answer from
            // statusCode and errMsg.
            eventManageOper.IsEventHasDoingSonEvent(eventCode, eventName, out statusCode, out statusInfo);
            status.statusCode = statusCode;
            status.errMsg = statusInfo;
            return status;
        }

        public CityServer.Lawer.Results<EventItem> GetRelateEventsList(string userID,string eventCode, string eventName)
        {
            CityServer.Lawer.Results<EventItem> result = new CityServer.Lawer.Results<EventItem>();
            // Starts at "0000", but the out parameter always overwrites it.
            string statusCode = "0000";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            result.getMe = eventManageOper.GetRelateEventsCollection(userID, eventCode, eventName, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        /// <summary>
        /// Mirror of GetRelateEventsList that calls GetRelateParentEventsCollection with the same
        /// userID, eventCode and eventName, and that overwrites its preset status in the same way.
        /// </summary>
        public CityServer.Lawer.Results<EventItem> GetRelateParentEventsList(string userID,string eventCode, string eventName)
        {
            CityServer.Lawer.Results<EventItem> result = new CityServer.Lawer.Results<EventItem>();
            string statusCode = "0000";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            result.getMe = eventManageOper.GetRelateParentEventsCollection(userID,eventCode, eventName, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        /// <summary>
        /// Links one event row, identified by its table name and integer ID, to a task code through
        /// the static EventManageOper.RelateEventToTask. bizType, reporterId and taskSource are
        /// forwarded unchanged.
        /// </summary>
        public CityServer.Lawer.Status RelateEventToTask(
            string bizType,
            string taskCode,
            string eventName,
            string eventTable,
            int eventID,
            int reporterId,
            string taskSource)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode = "";
            string statusInfo = "";
            // The numeric result is not surfaced to the caller; only statusCode and statusInfo
            // reach the client.
            int result = EventManageOper.RelateEventToTask(
                bizType,
                taskCode,
                eventName,
                eventTable,
                eventID,
                reporterId,
                taskSource,
                out statusCode,
                out statusInfo);
            status.statusCode = statusCode;
            status.errMsg = statusInfo;
            return status;
        }
        #endregion

        #region OLD接口
        /// <summary>
        /// Takes no filters. The helper's list and status are copied into the envelope, with errMsg
        /// set before statusCode, an order that has no effect on the reply.
        /// </summary>
        public CityServer.Lawer.Results<string> GetReportDeptList()
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            result.getMe = eventManageOper.GetReportDeptList(out statusCode, out statusInfo);
            result.say.errMsg = statusInfo;
            result.say.statusCode = statusCode;
            return result;
        }
        /// <summary>
        /// Unlike most methods here, no envelope is built. The static helper's own Results object,
        /// status included, is returned to the client.
        /// </summary>
        public CityServer.Lawer.Results<EventType> GetEventType(string pName, string cName)
        {
            // Passes through the helper's Results unchanged, including its status.
            return EventManageOper.GetEventType(pName, cName);
        }

        /// <summary>
        /// Returns WorkFlowManageOper.GetStation for userID, with its two extra string arguments
        /// fixed to empty strings.
        /// </summary>
        public CityServer.Lawer.Results<string> GetStation(string userID)
        {
            return WorkFlowManageOper.GetStation(userID, "", "");
        }

        /// <summary>
        /// Returns the role tree from WorkFlowManageOper unchanged, with no status envelope around
        /// it.
        /// </summary>
        public TreeNodeSerializable GetMenTreeByRole(string role, string userID)
        {
            return WorkFlowManageOper.GetMenTreeByRole(role, userID);
        }

        /// <summary>
        /// List form of the same role lookup, also passed through unchanged with no status
        /// envelope.
        /// </summary>
        public List<string> GetMenListByRole(string role, string userID)
        {
            return WorkFlowManageOper.GetMenListByRole(role, userID);
        }

        /// <summary>
        /// Resolves a reporter's user ID in two queries. The first finds the configuration row and
        /// event code for a case number, and the second looks up the user whose name equals the
        /// reporter name in the configured main table. It returns 0 when the first query finds
        /// nothing.
        /// </summary>
        public int GetReporterID(string eventCode,string caseNo)
        {
            // errMsg is passed to the second ExecuteScalar call to receive its error text, and it
            // is not part of the value this method returns.
            string errMsg = "";
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                // Example: eventCode "E100" with an empty caseNo makes the first query search for
                // E100 as the case number.
                caseNo = eventCode;
            }
            // caseNo falls back to eventCode when blank, so callers holding only an event code
            // still resolve the reporter. Single quotes are doubled before the value is embedded
            // in the literal.
            string sql1 = string.Format(@"select t1.*,t2.事件编号 from 工单事件配置表 t1,工单流程状态表 t2 where t1.事件名称 = t2.事件名称 and t2.工单编号 = '{0}'", EscapeSqlValue(caseNo));
            // The first query joins the configuration table and the flow-state table on event
            // name, so that each row carries both the main-table name and that case's event code.
            DataTable dt1 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql1);
            // No matching configuration row means the event table is unknown, so the method
            // returns 0 rather than building the second query.
            if (dt1 == null || dt1.Rows.Count <1)
            {
                return 0;
            }
            // The table name is read from 事件主表 in the configuration row and inserted as an
            // identifier, so it cannot be quoted like a value. Only the first matching row is
            // used.
            string sql2 = string.Format(
                    @"select t1.用户ID from FLOW_USERS t1,{0} t2 
                            where 事件编号 = '{1}' and t1.名称 = t2.上报人名称"
                    , dt1.Rows[0]["事件主表"].ToString()
                    , EscapeSqlValue(dt1.Rows[0]["事件编号"].ToString())
                );
            // The reporter is matched by name (名称 = 上报人名称), not by ID. DBTool.ToInt turns the
            // scalar into the returned user ID.
            int uid = CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql2, out errMsg));
            // Both exits of this method return a plain int: 0 when no configuration matches,
            // otherwise whatever DBTool.ToInt makes of the scalar.
            return uid;
        }

        /// <summary>
        /// Direct form of the second query in GetReporterID, for callers that already know the
        /// event table and code. It returns 0 when the table name fails IsSafeTableName.
        /// </summary>
        public int GetEventReporterID(string eventCode,string eventTable)
        {
            // The table name goes straight into the FROM clause, so anything other than letters,
            // digits and underscores returns 0 before any SQL is built.
            if (!IsSafeTableName(eventTable))
            {
                return 0;
            }
            // Only eventCode is placed inside quotes, because the table name was checked above.
            // The reporter is again matched by name rather than by ID.
            string sql2 = string.Format(
                    @"select t1.用户ID from FLOW_USERS t1,{0} t2 
                            where 事件编号 = '{1}' and t1.名称 = t2.上报人名称"
                    , eventTable
                    , EscapeSqlValue(eventCode)
                );
            // Unlike GetReporterID, this uses the ExecuteScalar overload that has no error
            // out-parameter.
            int uid = CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql2));
            return uid;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its '...' literal, for example O'Neil
        /// becomes O''Neil. Null passes through as null, which string.Format renders as an empty
        /// string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only non-blank names made of Unicode letters, digits and '_'. Dots, brackets,
        /// spaces and quotes are rejected, so schema-qualified names such as a.b return false.
        /// </summary>
        internal static bool IsSafeTableName(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return false;
            }
            // Example: a name made of Chinese letters, an underscore and a digit passes, while
            // "dbo.events" fails at the dot and "a b" fails at the space.
            foreach (char ch in tableName)
            {
                // char.IsLetterOrDigit is Unicode-aware, so Chinese table names pass this check.
                if (!char.IsLetterOrDigit(ch) && ch != '_')
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region 返回2级节点电子地图部门树

        public TreeNodeSerializable WFGetSecondNodeMenTreeByStation(string flowName, string userID, string station)
        {
            // The GET variant delegates with an empty value list, so both routes share one code
            // path.
            return this.WFGetSecondNodeMenTreeByStationPOST(flowName, userID, station, new List<TableValue>());
        }

        /// <summary>
        /// Builds the second-level department tree for one or more flows. values is forwarded to
        /// every lookup, and the trailing argument 1 is passed unchanged on each call.
        /// </summary>
        public TreeNodeSerializable WFGetSecondNodeMenTreeByStationPOST(string flowName, string userID, string station, List<TableValue> values)
        {
            // A comma-separated flowName produces one child subtree per flow under an empty root,
            // with each child relabelled by its flow name. A single name returns that flow's tree
            // directly. Flows that yield no tree are skipped silently.
            string[] flowNames = flowName.Split(',');
            // Split always yields at least one element, so a flowName without a comma, including
            // "", takes the single-flow path and is passed whole.
            if (flowNames.Length == 1)
            {
                return WorkFlowManageOper.WFGetSecondNodeMenTreeByStation(flowName, userID, station, values, 1);
            }
            else
            {
                // The root node keeps its constructor defaults, because only ChildNodes is set on
                // it.
                TreeNodeSerializable tree = new TreeNodeSerializable();
                System.Collections.Generic.List<TreeNodeSerializable> children = new List<TreeNodeSerializable>();
                foreach (string item in flowNames)
                {
                    TreeNodeSerializable subTree = WorkFlowManageOper.WFGetSecondNodeMenTreeByStation(item, userID, station, values, 1);
                    if (subTree == null)
                    {
                        continue;
                    }
                    // Relabelling overwrites what the helper set on each subtree root. For
                    // flowName "FlowA,FlowB", clients see FlowA and FlowB as the two branch names.
                    subTree.Text = item;
                    subTree.Value = item;
                    children.Add(subTree);
                }
                // If every flow returns null, the root is returned with an empty child array
                // rather than null.
                tree.ChildNodes = children.ToArray();
                return tree;
            }

        }
        #endregion

        #region 移交

        /// <summary>
        /// 下一步节点操作用户可选范围
        /// </summary>
        public CityServer.Lawer.Results<TreeNodeSerializable> GetHandoverTreeForWeb(CaseInfoManTree caseInfo)
        {
            // Wraps the handover-tree lookup for the step, direction and station in caseInfo,
            // passing caseInfo.tvs as the last argument.
            CityServer.Lawer.Results<TreeNodeSerializable> result = new CityServer.Lawer.Results<TreeNodeSerializable>();
            string errMsg = "";
            TreeNodeSerializable tree = WorkFlowManageOper.GetHandoverTree(
                                                                caseInfo.StepID, 
                                                                caseInfo.Direction, 
                                                                caseInfo.Station, 
                                                                out errMsg, 
                                                                caseInfo.tvs);
            // The tree is always added, even when the lookup fails, so callers must check errMsg.
            // statusCode is not set.
            result.getMe.Add(tree);
            // errMsg from GetHandoverTree is the only failure signal this reply carries.
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Returns the bare tree, so there is no envelope to carry an error back to the client.
        /// </summary>
        public TreeNodeSerializable GetStepHandoverToUsers(CaseInfoManTree caseInfo)
        {
            string errMsg = "";
            // Same lookup as GetHandoverTreeForWeb, but errMsg is dropped and only the tree is
            // returned.
            return WorkFlowManageOper.GetHandoverTree(
                                            caseInfo.StepID,
                                            caseInfo.Direction,
                                            caseInfo.Station,
                                            out errMsg,
                                            caseInfo.tvs);
        }

        #endregion

        #region 办理、回退

        /// <summary>
        /// 办理
        /// </summary>
        public string CaseHandBack(CaseInfo caseInfo)
        {
            // result starts empty and is filled either by the custom handler through its out
            // parameter or by the standard workflow.
            string result = "";
            bool custom = false; 
            // A flow whose configured interface document is non-blank may handle the step itself.
            // The standard workflow runs only when no document is configured or the custom handler
            // reports it did not handle the step.
            string docName = FlowMethod.GetInterfaceDocByFlowName(caseInfo.FlowName);
            if (!string.IsNullOrWhiteSpace(docName))
            {
                // The custom handler writes its reply into result. When it returns false, that
                // reply is replaced by the standard workflow's reply.
                custom = Interface.CustomCaseHandBack(docName, caseInfo, out result);
            }
            if (!custom)
            {
                result = WorkFlowManageOper.CaseHandBack(caseInfo);
            }
            return result;
        }

        /// <summary>
        /// 回退
        /// </summary>
        public string CaseDrawBack(CaseInfo caseInfo)
        {
            // Goes straight to the workflow, without the interface-document check that
            // CaseHandBack performs first.
            return WorkFlowManageOper.CaseDrawBack(caseInfo);
        }
        #endregion

        #region 办结
        public string CaseFinish(CaseInfo caseInfo)
        {
            // Delegated directly; the workflow's string reply is returned unchanged.
            return WorkFlowManageOper.CaseFinish(caseInfo);
        }
        #endregion

        #region 挂起&恢复
        public string CaseDeposit(CaseInfo caseInfo)
        {
            // Delegates to WorkFlowManageOper.WFCaseDeposit and returns its string reply
            // unchanged.
            return WorkFlowManageOper.WFCaseDeposit(caseInfo);
        }

        public string CaseUnDeposit(CaseInfo caseInfo)
        {
            // Delegates to WorkFlowManageOper.WFCaseUnDeposit and returns its string reply
            // unchanged.
            return WorkFlowManageOper.WFCaseUnDeposit(caseInfo);
        }
        #endregion

        #region 转办
        public string CaseCancel(CaseInfo caseInfo)
        {
            // Delegates to WorkFlowManageOper.CaseCancel and returns its string reply. No
            // interface-document check applies here.
            return WorkFlowManageOper.CaseCancel(caseInfo);
        }
        #endregion

        #region 功能五 上报，已办事项——“常规绑定”
        #region 已办事项

        /// <summary>
        /// Paged doing-box list for userID with many filters. caseStatus is declared in the middle
        /// of this parameter list but is handed to the helper last, after the three out arguments.
        /// </summary>
        public CityServer.Lawer.Results<CaseItem> GetStardEventDoingBox(
            string userID,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string sysType,
            string businessType,
            string operType,
            string eventState,
            string caseStatus,
            string flowName,
            string flowNodeName,
            string eventInfo,
            string dateFrom,
            string dateTo,
            string isReaded,
            string isFav)
        {
            CityServer.Lawer.Results<CaseItem> result = new CityServer.Lawer.Results<CaseItem>();
            // The preset "0000" is overwritten by the out argument, so it never reaches the
            // client.
            string statusCode = "0000";
            string statusInfo = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            // Example: pageSize "15" with pageIndex "2" yields 15 and 2. An empty pageIndex yields
            // 0, which is sent to the helper and echoed back as currentPageIndex.
            int.TryParse(pageSize, out pageSizeInt);
            EventManageOper eventManageOper = new EventManageOper();
            result.getMe = eventManageOper.GetCurrentUserDoingBox(
                                            userID,
                                            pageSizeInt,
                                            pageIndexInt,
                                            sortFields,
                                            direction,
                                            sysType,
                                            businessType,
                                            operType,
                                            eventState,
                                            flowName,
                                            flowNodeName,
                                            eventInfo,
                                            dateFrom,
                                            dateTo,
                                            isReaded,
                                            isFav,
                                            out totalCount,
                                            out statusCode,
                                            out statusInfo,
                                            caseStatus
                                            );
            // Unlike the overview lists, the working-box results always report the total and page
            // index, including 0 when pageIndex did not parse.
            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        public CityServer.Lawer.Results<string> GetDoingBoxFlowNameList(
            string userID,
            string sysType)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // Returns the helper's flow-name strings for userID within sysType, with the helper's
            // status.
            result.getMe = eventManageOper.GetDoingBoxFlowNameList(userID, sysType, out statusCode, out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        /// <summary>
        /// 统计已办事项未读数、已读数
        /// </summary>
        public CityServer.Lawer.Results<EventItemState> GetDoingEventStateNum(
            string userID,
            string businessType,
            string operType,
            string eventState,
            string eventInfo,
            string dateFrom,
            string dateTo
            )
        {
            CityServer.Lawer.Results<EventItemState> result = new CityServer.Lawer.Results<EventItemState>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // Takes operType but no sysType, flowName or paging, so the rows reflect only the
            // filters listed here.
            List<EventItemState> list = eventManageOper.GetDoingEventStateNum(
                userID,
                businessType,
                operType,
                eventState,
                eventInfo,
                dateFrom,
                dateTo,
                out statusCode, 
                out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }
        #endregion

        #region 已办箱事件
        /// <summary>
        /// 获取当前登录用户的已办箱工单信息
        /// </summary>
        public CityServer.Lawer.Results<CaseItem> GetStardEventDoneBox(
            string userID,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string sysType,
            string eventType,
            string businessType,
            string flowName,
            string flowNodeName,
            string eventState,
            string eventInfo,
            string dateFrom,
            string dateTo
            )
        {
            CityServer.Lawer.Results<CaseItem> result = new CityServer.Lawer.Results<CaseItem>();
            string statusCode = "";
            string statusInfo = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            EventManageOper eventManageOper = new EventManageOper();
            // This call takes eventType but no operType, caseStatus, isReaded or isFav, unlike the
            // doing-box call, so those filters do not apply to the done box.
            result.getMe = eventManageOper.GetCurrentUserDoneBox(
                                            userID,
                                            pageSizeInt,
                                            pageIndexInt,
                                            sortFields,
                                            direction,
                                            sysType,
                                            eventType,
                                            businessType,
                                            flowName,
                                            flowNodeName,
                                            eventState,
                                            eventInfo,
                                            dateFrom,
                                            dateTo, 
                                            out totalCount,
                                            out statusCode,
                                            out statusInfo
                                            );
            // The total and page index are always set here, even when paging input was missing or
            // invalid.
            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        /// <summary>
        /// 统计已办箱未读数、已读数
        /// </summary>

        public CityServer.Lawer.Results<EventItemState> GetDoneEventStateNum(
            string userID,
            string businessType,
            string eventState,
            string eventInfo,
            string dateFrom,
            string dateTo
            )
        {
            CityServer.Lawer.Results<EventItemState> result = new CityServer.Lawer.Results<EventItemState>();
            string statusCode = "";
            string statusInfo = "";
            EventManageOper eventManageOper = new EventManageOper();
            // Same as GetDoingEventStateNum without operType, so the remaining six filters decide
            // the state rows.
            List<EventItemState> list = eventManageOper.GetDoneEventStateNum(
                userID,
                businessType,
                eventState,
                eventInfo,
                dateFrom,
                dateTo, 
                out statusCode,
                out statusInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// 获取集群版所有工单信息
        /// </summary>
        public CityServer.Lawer.Results<CaseItem> GetCaseOverviewBoxWithPaging(
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string sysType,
            string eventType,
            string businessType,
            string operType,
            string station,
            string eventState,
            string eventInfo,
            string dateFrom,
            string dateTo,
            string reporDateFrom,
            string reporDateTo,
            string flowName,
            string flowNodeName,
            string caseState,
            string userId)
        {
            CityServer.Lawer.Results<CaseItem> result = new CityServer.Lawer.Results<CaseItem>();
            // The preset success code is replaced by the helper's out value before it is copied
            // into say.
            string statusCode = "0000";
            string statusInfo = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            EventManageOper eventManageOper = new EventManageOper();
            // reporDateFrom and reporDateTo are declared after dateTo here but passed after
            // userId, so the helper's order differs from this method's. Keep both orders in step
            // when editing either signature.
            result.getMe = eventManageOper.GetCaseOverviewBoxWithPaging(
                pageSizeInt,
                pageIndexInt,
                sortFields,
                direction,
                sysType,
                eventType,
                businessType,
                operType,
                station,
                eventState,
                eventInfo,
                dateFrom,
                dateTo,
                flowName,
                flowNodeName,
                caseState,
                userId,
                reporDateFrom,
                reporDateTo,
                out totalCount,
                out statusCode,
                out statusInfo
                );
            // The total and page index are set unconditionally, so an unparsable pageIndex is
            // reported as 0.
            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = statusCode;
            result.say.errMsg = statusInfo;
            return result;
        }

        #endregion
        #endregion
    }
}
