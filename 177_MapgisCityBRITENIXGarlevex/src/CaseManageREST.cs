/*
 * Exposes patrol-event and case operations through a class implementing ICaseManageREST, where
 * every method except test hands its work to a static EventManage method. Most methods follow one
 * pattern: create a Results<T>, Status or ResultWithoutData, call EventManage with out statusCode
 * and errMsg, then copy those two strings into the wrapper along with the returned list or id. The
 * paging queries also fill currentPageIndex and totalRcdNum. Handover, handback and drawback each
 * have a form that returns EventManage's raw string, and handover and handback also have a wrapped
 * form that turns an empty string into ResultCode 200 and any other string into -200 with that
 * text. The class has no fields, so nothing is shared between calls.
 */
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer;
using Robot;
using CityServer.Lawer;
using PatrolEventV21 = MapgisCity_BRITENIX_Product.PatrolEvent;
using EventItemV21 = TelnoDex.EventItemV2;
using CaseItemV21 = MapgisCity_BRITENIX_Product.CaseItemV2;
using EventItemState = TelnoDex.EventItemState;
using CaseInfo = GalroRex.CaseInfo;

namespace MapgisCity_BRITENIX_Garlevex
{
    public class CaseManageREST : ICaseManageREST
    {

        /// <summary>
        /// Returns a fixed string without calling EventManage, so a response here shows only that
        /// the service itself answers.
        /// </summary>
        public string test()
        {
            return "success";
        }

        public Results<int> ReportPatrolEvent(PatrolEventV21 pEvent)
        {
            Results<int> r = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            // EventManage returns the new event id and reports its outcome through the two out
            // strings, which the wrapper passes on unchanged.
            int eventID = EventManage.ReportPatrolEvent(pEvent, out statusCode, out errMsg);
            // The single id is appended to getMe, so callers read it as the first element of a
            // one-item list.
            r.getMe.Add(eventID);
            r.say.statusCode = statusCode;
            r.say.errMsg = errMsg;
            return r;
        }

        public Results<UserInfo> UserInfoQuery(string infoCode)
        {
            Results<UserInfo> r = new Results<UserInfo>();
            string statusCode = "";
            string errMsg = "";
            // The list from EventManage replaces getMe outright rather than being appended to it.
            List<UserInfo> ui = EventManage.UserInfoQuery(infoCode , out statusCode , out errMsg);
            r.getMe = ui;
            r.say.statusCode = statusCode;
            r.say.errMsg = errMsg;
            return r;
        }


        public Results<EventItemV21> GetEventBoxWithPagingV2(string pageSize, string pageIndex, string sortFields, string direction,
            string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter)
        {
            Results<EventItemV21> events = new Results<EventItemV21> ();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;

            // The paging arguments arrive as strings, and a value that fails to parse leaves the
            // target at 0 instead of throwing; for example, pageIndex "abc" gives intPageIndex 0.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            // The parsed values go to EventManage even when they are 0, so how a zero page size or
            // index is handled is left to EventManage.
            List<EventItemV21> eventList = EventManage.GetEventBoxWithPaging(intPageSize, intPageIndex, sortFields, direction,
                dateFrom, dateTo, eventState, eventType, eventClass, eventInfo, eventDepart, eventReporter, out totalRcdNum, out statusCode, out errMsg);

            events.say.statusCode = statusCode;
            events.say.errMsg = errMsg;
            events.getMe = eventList;

            // Paging metadata is filled only for a real paged, sorted request. Example: pageSize
            // "20", pageIndex "2", sortFields "ID" sets currentPageIndex 2 and totalRcdNum from
            // EventManage, but an empty sortFields or an unparsable size leaves both at their
            // defaults while the list is still returned.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                events.currentPageIndex = intPageIndex;
                events.totalRcdNum = totalRcdNum;
            }

            return events;
        }


        public Results<EventItemV21> GetVerifyEventBoxWithPagingV2(string pageSize, string pageIndex, string sortFields, string direction,
            string dateFrom, string dateTo, string eventType, string eventClass, string eventInfo, string eventDepart)
        {
            Results<EventItemV21> events = new Results<EventItemV21>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;

            // Same string-to-int parsing as GetEventBoxWithPagingV2; a failed parse gives 0.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            List<EventItemV21> eventList = EventManage.GetVerifyEventBoxWithPaging(intPageSize, intPageIndex, sortFields, direction,
                dateFrom, dateTo, eventType, eventClass, eventInfo, eventDepart, out totalRcdNum, out statusCode, out errMsg);

            events.say.statusCode = statusCode;
            events.say.errMsg = errMsg;
            events.getMe = eventList;

            // The same three conditions decide whether paging metadata is filled, so a request
            // without a sort field gets a list but no page or total count.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                events.currentPageIndex = intPageIndex;
                events.totalRcdNum = totalRcdNum;
            }

            return events;
        }


        public Results<CaseItemV21> GetCaseDispatchInfo(string eventID)
        {
            Results<CaseItemV21> cases = new Results<CaseItemV21>();
            string statusCode = "";
            string errMsg = "";
            // Looks up the dispatch records for one event id; the id is passed on as a string
            // without any check.
            List<CaseItemV21> caseList = EventManage.GetCaseDispatchInfo(eventID, out statusCode, out errMsg);
            cases.say.statusCode = statusCode;
            cases.say.errMsg = errMsg;
            cases.getMe = caseList;
            return cases;
        }

        public Results<EventItemState> GetEventStateNum(string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            // Takes the same date, state, type, class, info, department and reporter filters as
            // GetEventBoxWithPagingV2 but without paging or sorting, and returns EventManage's
            // per-state rows.
            List<EventItemState> eis = EventManage.GetEventStateNum(dateFrom, dateTo, eventState, eventType, eventClass, eventInfo, eventDepart, eventReporter, out statusCode , out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = eis;
            return results;
        }


        public Results<CaseItemV21> GetGongDanBasicInfoV2(string CaseID)
        {
            Results<CaseItemV21> results = new Results<CaseItemV21>();
            string statusCode = "";
            string errMsg = "";
            // Calls GetGongDanBaseInfoV2, whose name differs slightly from this method's, and
            // assigns its list to getMe before the status strings are copied.
            results.getMe = EventManage.GetGongDanBaseInfoV2(CaseID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<int> SaveCaseInfo(CaseItemV21 item)
        {
            Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            // The saved case id is appended as the only element of getMe; this is the same
            // EventManage call that Feedback uses.
            int caseID = EventManage.SaveCaseInfo(item, out statusCode, out errMsg);
            results.getMe.Add(caseID);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public ResultWithoutData Feedback(CaseItemV21 item)
        {
            ResultWithoutData results = new ResultWithoutData();
            string statusCode = "";
            string errMsg = "";
            // Feedback uses the same SaveCaseInfo call as SaveCaseInfo and only changes how the
            // outcome is reported.
            int caseID = EventManage.SaveCaseInfo(item, out statusCode, out errMsg);

            // Success needs both a non-negative id and an empty error message. An id of 5 with
            // errMsg "x" still counts as failure, and the result then carries -200 with "x".
            if (caseID >= 0 && string.IsNullOrEmpty(errMsg))
            {
                results.ResultCode = 200;
                results.ResultMessage = "工单反馈成功";
            }
            else
            {
                results.ResultCode = -200;
                results.ResultMessage = errMsg;
            }
            
            return results;
        }


        public Status LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID
            , string opinion, string level)
        {
            Status status = new Status();
            string statusCode = "";
            string errMsg = "";
            // EventManage returns nothing used here; only the two out strings reach the caller,
            // through a bare Status instead of a Results wrapper.
            EventManage.LaunchWXFlow(dispatchMan, dispatchManID, flowName, underTakeMan, caseID, eventID, opinion, level, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        public string CaseHandOver(CaseInfo caseInfo)
        {
            // Returns EventManage's handover string unchanged, so the caller must treat an empty
            // or null string as success itself.
            return EventManage.CaseHandOver(caseInfo);
        }

        public ResultWithoutData CaseHandover(CaseInfo caseInfo)
        {
            ResultWithoutData result = new ResultWithoutData();
            string er = EventManage.CaseHandOver(caseInfo);
            // An empty or null string from EventManage means the handover succeeded; any other
            // text is passed on as the -200 message.
            if (string.IsNullOrEmpty(er))
            {
                result.ResultCode = 200;
                result.ResultMessage = "工单移交成功";
            }
            else
            {
                result.ResultCode = -200;
                result.ResultMessage = er;
            }
            return result;
        }

        public string CaseHandBack(CaseInfo caseInfo)
        {
            // Raw-string form of handback, with the same convention as CaseHandOver.
            return EventManage.CaseHandBack(caseInfo);
        }

        public ResultWithoutData CaseHanback(CaseInfo caseInfo)
        {
            ResultWithoutData result = new ResultWithoutData();
            // Same mapping as CaseHandover: an empty or null string gives 200 with the fixed
            // handback text, anything else gives -200 with that string.
            string er = EventManage.CaseHandBack(caseInfo);
            if (string.IsNullOrEmpty(er))
            {
                result.ResultCode = 200;
                result.ResultMessage = "工单回退成功";
            }
            else
            {
                result.ResultCode = -200;
                result.ResultMessage = er;
            }
            return result;
        }

        public string CaseDrawBack(CaseInfo caseInfo)
        {
            // Passes the drawback result string through unchanged; unlike handover and handback,
            // it has no wrapped ResultWithoutData form.
            return EventManage.CaseDrawBack(caseInfo);
        }

        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandOverTree(CaseInfo caseInfo)
        {
            // Only stepID, direction and nextActiveName are read from caseInfo, and a null
            // caseInfo throws NullReferenceException before EventManage is reached.
            return EventManage.GetHandOverTree(caseInfo.stepID, caseInfo.direction, caseInfo.nextActiveName);
        }

        public Results<CaseItemV21> SelectDoingCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName
            , string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo
            , string dispatchMan, string isRead, string state)
        {
            Results<CaseItemV21> results = new Results<CaseItemV21>();
            int totalRcdNum = 0;
            string statusCode="";
            string errMsg = "";
            // Unlike the V2 event queries, pageIndex and pageSize arrive as ints and are passed on
            // without any parsing.
            results.getMe = EventManage.SelectDoingCaseList(userID, pageIndex, pageSize, sortFields, direction, activeName
            , eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo
            , dispatchMan, isRead, state, out totalRcdNum, out statusCode, out errMsg);

            // The requested pageIndex is echoed back on every call, whatever the other arguments
            // are, and totalRcdNum always comes from EventManage.
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<CaseItemV21> SelectDoneCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName
            , string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo
            , string dispatchMan, string isRead, string state)
        {
            Results<CaseItemV21> results = new Results<CaseItemV21>();
            int totalRcdNum = 0;
            string statusCode = "";
            string errMsg = "";
            // Same argument list and result shape as SelectDoingCaseList, but it reads from
            // EventManage.SelectDoneCaseList.
            results.getMe = EventManage.SelectDoneCaseList(userID, pageIndex, pageSize, sortFields, direction, activeName
            , eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo
            , dispatchMan, isRead, state, out totalRcdNum, out statusCode, out errMsg);

            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<CaseItemV21> SelectCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName
            , string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo
            , string dispatchMan, string depart, string isRead , string state)
        {
            Results<CaseItemV21> results = new Results<CaseItemV21>();
            int totalRcdNum = 0;
            string statusCode = "";
            string errMsg = "";
            // Takes one more filter than the doing and done lists, depart, and passes it to
            // EventManage between dispatchMan and isRead.
            results.getMe = EventManage.SelectCaseList(userID, pageIndex, pageSize, sortFields, direction, activeName
            , eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo
            , dispatchMan, depart, isRead, state, out totalRcdNum, out statusCode, out errMsg);

            // As in the other Select methods, paging metadata is set on every call, with no
            // condition on the arguments.
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        public Results<string> ExportCaseList(string userID, string activeName
            , string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo
            , string dispatchMan, string depart , string isRead, string state)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            // Takes the same filters as SelectCaseList without paging or sorting; EventManage
            // returns the whole export as one string.
            string dataRows = EventManage.ExportCaseList(userID, activeName
            , eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo
            , dispatchMan, depart, isRead, state, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The export string becomes the only element of getMe.
            results.getMe.Add(dataRows);
            return results;
        }

        public string EventVerifyPass(string eventID, string userID, string opinion)
{
    // Returns EventManage's result string unchanged, without a status wrapper.
    return EventManage.EventVerifyPass(eventID, userID, opinion);
}
    }
}
