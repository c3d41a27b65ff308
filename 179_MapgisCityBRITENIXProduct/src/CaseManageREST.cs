/*
 * Exposes case, event, work-order, GIS-gathering, material and statistics operations as methods of
 * one service class that implements ICaseManageREST. Almost every method follows the same pattern:
 * it turns request text into typed values where needed, creates a fresh manager object
 * (EventManageOper, CaseManage, GisGatherManage, MaterialLibManage, StatisticManage and their V2
 * counterparts), and calls it with out parameters that report a status code and message. It then
 * copies the returned rows and status into a Results<T>, Status or StatisticResults<T> envelope.
 * The class has no fields, so calls share no state and need no particular order. A few methods do
 * more than forward a call. MapQueryLayer builds a WCF map query from configuration and layer
 * lookup, and ReportThreePartGDForForBRARILIN writes two linked forms and removes the first row if
 * the second write fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
using TelnoDex;
using EventItem = GalroRex.EventItem;
using CaseInfo = GalroRex.CaseInfo;
using PatrolEventItem = RalveNia.DAL.PRINOTO_Model.MobileDataModel.PatrolEventItem;

namespace MapgisCity_BRITENIX_Product
{
    // 注意: 如果更改此处的类名“CaseManageREST”，也必须更新 Web.config 中对 "CaseManageREST" 的引用。
    public class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// Returns a constant string and touches no manager or database, so a client can check that
        /// the service answers at all.
        /// </summary>
        public string test()
        {
            // The fixed literal lets a caller compare the reply without parsing an envelope.
            return "success";
        }
        /// <summary>
        /// 根据条件查询事件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string eventState, string eventType, string eventInfo, string eventDepart, string dateFrom, string dateTo)
        {
            // The envelope is created before the query so that rows, status and paging data can be
            // filled into one object; the manager's outcome reaches the client only through
            // say.statusCode and say.errMsg, not through the return type.
            Results<EventItem> rst = new Results<EventItem>();
            // These are placeholders: C# requires out parameters to be assigned before the callee
            // returns normally, so the empty strings never reach the reply unless the call throws,
            // in which case no reply is built at all.
            string statusCode = "", statusMsg = "";
            // Receives the total number of matching rows from the manager; it is copied into the
            // reply only when the paging condition below holds.
            int totalrcd = 0;

            int pgSize = 0, pgIndex = 0;
            // int.TryParse yields 0 for null, empty, non-numeric, fractional or out-of-range text,
            // so "20" gives 20 while "abc", "20.5" or "99999999999" all give 0; no exception
            // reaches the client for a malformed page argument.
            int.TryParse(pageSize, out pgSize);
            // Parsed with the same rule as the page size; a zero in either value later switches
            // off the paging fields of the reply.
            int.TryParse(pageIndex, out pgIndex);

            // A new EventManageOper per request; because this class keeps no fields, nothing
            // carries over from one call to the next.
            EventManageOper eventOper = new EventManageOper();
            // Filters stay raw strings and are interpreted by the manager. In this method the date
            // range comes last, after the department, whereas the V2 event endpoints take dateFrom
            // and dateTo before eventState, so positional callers must follow each signature
            // exactly.
            List<EventItem> enItem = eventOper.GetEventBoxWithPaging(pgSize, pgIndex, sortFields, direction,
                                                                eventState, eventType, eventInfo, eventDepart,
                                                                dateFrom, dateTo, out totalrcd, out statusCode, out statusMsg);

            // Status is copied as the manager reported it; no translation or default is applied
            // here.
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // getMe is replaced by the manager's list with no null check, so the client receives
            // exactly what the manager returned.
            rst.getMe = enItem;
            //返回分页查询参数
            if (pgSize > 0 && pgIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging metadata is written only when page size and index are both positive and
                // sortFields has non-whitespace text. For example, pageSize "20", pageIndex "3"
                // and sortFields "ID" set currentPageIndex to 3 and totalRcdNum to the count. An
                // empty sortFields or a pageIndex of "0" leaves both fields as the Results
                // constructor left them.
                rst.currentPageIndex = pgIndex;
                rst.totalRcdNum = totalrcd;
            }
            return rst;
        }

        /// <summary>
        /// 根据条件查询事件列表（群众事件列表专用，实际权限为上报人个人或所在上报部门）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<EventItemV2> GetEventBoxWithPagingForQZ(string pageSize, string pageIndex, string sortFields, string direction,
                                                                string dateFrom, string dateTo,
                                                                string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter)
        {
            // Same envelope and flow as GetEventBoxWithPaging, but the rows are EventItemV2 and
            // the query goes through EventManageOperV2.GetEventBoxWithPagingForQZ, which also
            // receives eventClass and eventReporter.
            Results<EventItemV2> rst = new Results<EventItemV2>();
            string statusCode = "", statusMsg = "";
            int totalrcd = 0;

            int pgSize = 0, pgIndex = 0;
            // Missing or non-numeric paging text becomes 0. That 0 is still handed to the manager
            // and also suppresses the paging fields of the reply.
            int.TryParse(pageSize, out pgSize);
            int.TryParse(pageIndex, out pgIndex);

            // EventManageOperV2 is a separate manager type from EventManageOper; the V2 endpoints
            // in this class consistently route to it.
            EventManageOperV2 eventOper = new EventManageOperV2();
            // Argument order follows this endpoint's signature: paging and sort, then dates, then
            // state, type, class, info, department and reporter, followed by the count and status
            // outputs.
            List<EventItemV2> enItem = eventOper.GetEventBoxWithPagingForQZ(pgSize, pgIndex, sortFields, direction,
                                                                dateFrom, dateTo,
                                                                eventState, eventType, eventClass, eventInfo, eventDepart, eventReporter,
                                                                out totalrcd, out statusCode, out statusMsg);

            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe = enItem;
            //返回分页查询参数
            if (pgSize > 0 && pgIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same gate as the other event lists: a positive size and index plus a non-blank
                // sortFields are all needed before currentPageIndex and totalRcdNum are filled, so
                // an unsorted request gets rows without totals.
                rst.currentPageIndex = pgIndex;
                rst.totalRcdNum = totalrcd;
            }
            return rst;
        }

        /// <summary>
        /// 根据条件查询事件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<EventItemV2> GetEventBoxWithPagingV2(string pageSize, string pageIndex, string sortFields, string direction,
                                                                string dateFrom, string dateTo,
                                                                string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter)
        {
            // Identical to GetEventBoxWithPagingForQZ except for the manager method called; the
            // two endpoints share signature, parsing and envelope and differ only in which query
            // EventManageOperV2 runs.
            Results<EventItemV2> rst = new Results<EventItemV2>();
            string statusCode = "", statusMsg = "";
            int totalrcd = 0;

            int pgSize = 0, pgIndex = 0;
            // Parsing defaults apply here too: "abc" or an empty string becomes 0, which both
            // reaches the manager and disables the paging fields.
            int.TryParse(pageSize, out pgSize);
            int.TryParse(pageIndex, out pgIndex);

            EventManageOperV2 eventOper = new EventManageOperV2();
            // Calls EventManageOperV2.GetEventBoxWithPaging with the same twelve inputs as the
            // ForQZ variant, in the same order.
            List<EventItemV2> enItem = eventOper.GetEventBoxWithPaging(pgSize, pgIndex, sortFields, direction,
                                                                dateFrom, dateTo,
                                                                eventState, eventType, eventClass, eventInfo, eventDepart, eventReporter,
                                                                out totalrcd, out statusCode, out statusMsg);

            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe = enItem;
            //返回分页查询参数
            if (pgSize > 0 && pgIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging fields are echoed only under the shared condition; e.g. pageIndex "2",
                // pageSize "10" and sortFields "" return rows but leave currentPageIndex and
                // totalRcdNum unset by this method.
                rst.currentPageIndex = pgIndex;
                rst.totalRcdNum = totalrcd;
            }
            return rst;
        }

        /// <summary>
        /// 查询待审核事件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <returns></returns>
        public Results<EventItemV2> GetVerifyEventBoxWithPagingV2(string pageSize, string pageIndex, string sortFields, string direction,
                                                                    string dateFrom, string dateTo,
                                                                    string eventType, string eventClass, string eventInfo, string eventDepart)
        {
            // Lists events awaiting review. Unlike the other V2 event lists, it has no eventState
            // or eventReporter argument, so no state or reporter filter is passed from here.
            Results<EventItemV2> rst = new Results<EventItemV2>();
            string statusCode = "", statusMsg = "";
            int totalrcd = 0;

            int pgSize = 0, pgIndex = 0;
            int.TryParse(pageSize, out pgSize);
            // Both paging values default to 0 on unparsable input, following the same int.TryParse
            // rule as the other list endpoints.
            int.TryParse(pageIndex, out pgIndex);

            EventManageOperV2 eventOper = new EventManageOperV2();
            // Dates come before type, class, info and department, matching the declared parameter
            // order of this endpoint rather than GetEventBoxWithPaging.
            List<EventItemV2> enItem = eventOper.GetVerifyEventBoxWithPaging(pgSize, pgIndex, sortFields, direction,
                                                                dateFrom, dateTo,
                                                                eventType, eventClass, eventInfo, eventDepart,
                                                                out totalrcd, out statusCode, out statusMsg);

            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe = enItem;
            //返回分页查询参数
            if (pgSize > 0 && pgIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The reply exposes the total only for a sorted, positively paged request, the
                // same rule used by every event list in this class.
                rst.currentPageIndex = pgIndex;
                rst.totalRcdNum = totalrcd;
            }
            return rst;
        }

        /// <summary>
        /// 根据条件查询事件列表的各状态数量信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="eventReporter"></param>
        /// <returns></returns>
        public Results<EventItemState> GetEventStateNum(string dateFrom, string dateTo,
            string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter)
        {
            // Returns counts per state rather than rows: there are no paging or sort arguments and
            // no total count output, so this method never sets currentPageIndex or totalRcdNum.
            Results<EventItemState> rst = new Results<EventItemState>();
            string statusCode = "", statusMsg = "";

            EventManageOperV2 eventOper = new EventManageOperV2();
            // Receives the same eight filters, in the same order, as GetEventBoxWithPagingV2
            // without its paging and sort arguments; each EventItemState in the result becomes an
            // element of getMe.
            List<EventItemState> enItem = eventOper.GetEventStateNum(dateFrom, dateTo,
                                                                eventState, eventType, eventClass, eventInfo, eventDepart, eventReporter,
                                                                out statusCode, out statusMsg);

            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe = enItem;

            return rst;
        }

        /// <summary>
        /// 修改事件状态
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventStatus"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public Status EditEventState(int eventID, string eventStatus, string opinion)
        {
            // Returns a bare Status rather than a Results envelope because only the outcome is
            // sent back; eventID is already an int in the signature, so there is no parsing step.
            Status stat = new Status();
            string statusCode = "", statusMsg = "";
            EventManageOper eventOper = new EventManageOper();
            // The call is made for its effect; only the status pair it writes through its out
            // parameters reaches the client.
            eventOper.EditEventState(eventID, eventStatus, opinion, out statusCode, out statusMsg);
            stat.statusCode = statusCode;
            stat.errMsg = statusMsg;
            return stat;
        }

        /// <summary>
        /// 修改事件状态(群众上报)
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventStatus"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public Status EditEventStateForQZ(int eventID, string eventStatus, string opinion, string name, string depart)
        {
            // Works like EditEventState but forwards name and depart as well, through
            // EventManageOper.EditEventStateForQZ; the reply again carries only the status pair.
            Status stat = new Status();
            string statusCode = "", statusMsg = "";
            EventManageOper eventOper = new EventManageOper();
            // name and depart follow eventStatus and opinion in the call, matching their order in
            // this endpoint's signature.
            eventOper.EditEventStateForQZ(eventID, eventStatus, opinion, name, depart, out statusCode, out statusMsg);
            stat.statusCode = statusCode;
            stat.errMsg = statusMsg;
            return stat;
        }

        /// <summary>
        /// 根据事件ID查询流程信息（事件立案流程）
        /// </summary>
        /// <param name="eventID"></param>
        /// <returns></returns>
        public Results<CaseItem> GetCaseInfoByEventID(int eventID)
        {
            // getMe is replaced by the list the manager returns for this event ID; the status pair
            // is copied after the call, so it always describes this lookup.
            Results<CaseItem> rst = new Results<CaseItem>();
            string statusCode = "", statusMsg = "";
            EventManageOper eventOper = new EventManageOper();
            // eventID is an int, so the manager receives it already typed, while the status
            // strings come back through out parameters.
            rst.getMe = eventOper.GetCaseInfoByEventID(eventID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 保存流程信息（事件转立案流程）
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Results<CaseItem> SaveCaseInfo(CaseItem item)
        {
            // Returns a Results<CaseItem> so the saved item, as returned by the manager, can
            // travel back to the client together with the status.
            Results<CaseItem> rst = new Results<CaseItem>();
            string statusCode = "", statusMsg = "";
            EventManageOper eventOper = new EventManageOper();
            // The literal false is passed as the fixed second argument of
            // EventManageOper.SaveCaseInfo; this endpoint always sends it, so no other value for
            // that flag can be chosen through this method.
            rst.getMe = eventOper.SaveCaseInfo(item, false, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 事件上报
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Status SaveEventInfo(CaseItemV2 item)
        {
            // Returns only the status pair; whatever EventManageOperV2.SaveEventInfo yields
            // besides its out parameters is not sent back.
            Status rst = new Status();
            string statusCode = "", statusMsg = "";
            EventManageOperV2 eventOper = new EventManageOperV2();
            // The whole CaseItemV2 from the request body is passed on as it arrived; no field is
            // checked or filled here.
            eventOper.SaveEventInfo(item, out statusCode, out statusMsg);
            rst.statusCode = statusCode;
            rst.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 保存流程信息（事件转立案流程）
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Results<CaseItemV2> SaveCaseInfoV2(CaseItemV2 item)
        {
            // Unlike SaveCaseInfo there is no boolean flag: EventManageOperV2.SaveCaseInfo takes
            // only the item and the status outputs, and its list result becomes getMe.
            Results<CaseItemV2> rst = new Results<CaseItemV2>();
            string statusCode = "", statusMsg = "";
            EventManageOperV2 eventOper = new EventManageOperV2();
            // The saved rows replace getMe wholesale, so the client reads them from the list
            // rather than from the item it sent.
            rst.getMe = eventOper.SaveCaseInfo(item, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 修改流程信息(事件转立案)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Status EditCaseInfo(CaseItem item)
        {
            // An edit returns no data, only the outcome, so a plain Status is built and filled
            // from the out parameters.
            Status sts = new Status();
            string statusCode = "", statusMsg = "";
            EventManageOper eventOper = new EventManageOper();
            // The CaseItem is forwarded unchanged to EventManageOper.EditCaseInfo.
            eventOper.EditCaseInfo(item, out statusCode, out statusMsg);
            sts.statusCode = statusCode;
            sts.errMsg = statusMsg;
            return sts;
        }

        /// <summary>
        /// 修改流程信息(事件转立案)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Status EditCaseInfoV2(CaseItemV2 item)
        {
            // Same shape as EditCaseInfo but for CaseItemV2 through EventManageOperV2; the two
            // endpoints are not interchangeable because their item types differ.
            Status sts = new Status();
            string statusCode = "", statusMsg = "";
            EventManageOperV2 eventOper = new EventManageOperV2();
            // Only the out parameters are read after this call.
            eventOper.EditCaseInfo(item, out statusCode, out statusMsg);
            sts.statusCode = statusCode;
            sts.errMsg = statusMsg;
            return sts;
        }

        /// <summary>
        /// 退给派遣人
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="flowName"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public Status GiveBackToWorker(string dispatchMan, string dispatchManID, string flowName, string eventID, string opinion)
        {
            // All identifiers, including eventID, stay strings here, unlike EditEventState which
            // takes an int; they are passed on as text.
            Status sts = new Status();
            string statusCode = "", statusMsg = "";
            EventManageOper eventOper = new EventManageOper();
            // Argument order is dispatcher name, dispatcher ID, flow name, event ID and opinion,
            // followed by the two status outputs.
            eventOper.GiveBackToWorker(dispatchMan, dispatchManID, flowName, eventID, opinion, out statusCode, out statusMsg);
            sts.statusCode = statusCode;
            sts.errMsg = statusMsg;
            return sts;
        }

        /// <summary>
        /// 管网事件派工
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="flowName"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="caseID"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public Status LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion)
        {
            // Seven string inputs and no typed values: nothing is parsed or validated before the
            // manager call.
            Status sts = new Status();
            string statusCode = "", statusMsg = "";
            EventManageOper eventOper = new EventManageOper();
            // caseID precedes eventID in both the signature and the call; because both are
            // strings, swapping them at a call site would still compile.
            eventOper.LaunchWXFlow(dispatchMan, dispatchManID, flowName, underTakeMan, caseID, eventID, opinion, out statusCode, out statusMsg);
            sts.statusCode = statusCode;
            sts.errMsg = statusMsg;
            return sts;
        }

        /// <summary>
        /// 管网事件派工
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="flowName"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="caseID"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public Status LaunchWXFlowV2(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion)
        {
            // Same signature and flow as LaunchWXFlow but routed through
            // EventManageOperV2.LaunchWXFlow.
            Status sts = new Status();
            string statusCode = "", statusMsg = "";
            EventManageOperV2 eventOper = new EventManageOperV2();
            // Forwards the seven strings in declared order and keeps only the status outputs.
            eventOper.LaunchWXFlow(dispatchMan, dispatchManID, flowName, underTakeMan, caseID, eventID, opinion, out statusCode, out statusMsg);
            sts.statusCode = statusCode;
            sts.errMsg = statusMsg;
            return sts;
        }

        /// <summary>
        /// 根据事件ID删除事件（实际为设置为删除状态）
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Results<int> DeleteEventsByEventID(string ID)
        {
            // Results<int> is used so the integer returned by the delete call can travel next to
            // the status.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";

            //删除选中的记录
            EventManageOper eventOper = new EventManageOper();
            // ID is handed to DeleteEventInTab unparsed; its integer result is kept for the reply.
            int res = eventOper.DeleteEventInTab(ID, out statusCode, out statusMsg);
            // The value is appended to getMe rather than assigned to it, so the client reads the
            // outcome as a list element in addition to say.
            intRst.getMe.Add(res);   
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 获取事件审核记录
        /// </summary>
        /// <param name="eventID"></param>
        /// <returns></returns>
        public Results<CaseVerifyItem> GetCaseVerifyInfo(string eventID)
        {
            // Review records come back as a list of CaseVerifyItem; eventID stays text here and is
            // not parsed.
            Results<CaseVerifyItem> rst = new Results<CaseVerifyItem>();
            string statusCode = "", statusMsg = "";
            EventManageOperV2 eventOper = new EventManageOperV2();
            // The list is captured first and assigned to getMe after the status pair is copied;
            // the order of these assignments does not change the reply.
            List<CaseVerifyItem> cItem = eventOper.GetCaseVerifyInfo(eventID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe = cItem;
            return rst;
        }

        /// <summary>
        /// 添加事件阅读状态
        /// </summary>
        /// <param name="EventID"></param>
        /// <returns></returns>
        public Results<string> AddEventReadState(string EventID)
        {
            // Records a read state for one event and reports back the string the manager returns.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            EventManageOper eventOper = new EventManageOper();
            // The string from AddEventReadState is kept as is; no format is assumed here.
            string ID = eventOper.AddEventReadState(EventID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // Wrapped as a list element in getMe, following the same pattern as the other
            // single-value replies.
            rst.getMe.Add(ID);
            return rst;
        }

        /// <summary>
        /// 获取未读事件数
        /// </summary>
        /// <returns></returns>
        public Results<string> GetEventUnreadNum()
        {
            // The unread count comes back as a string and is appended to getMe unchanged, without
            // conversion to a number.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";
            EventManageOper eventOper = new EventManageOper();
            // The call takes no filter arguments from this endpoint, only the two status outputs.
            string resultNum = eventOper.GetEventUnreadNum(out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe.Add(resultNum);
            return rst;
        }

        /// <summary>
        /// 导出事件表格
        /// </summary>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<string> ExportEventTableV1(string eventState, string eventType, string eventInfo, string eventDepart, string dateFrom, string dateTo)
        {
            // The manager produces an export and returns a path string; the reply carries that
            // path, not the file contents.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            EventManageOper eventOper = new EventManageOper();
            // Filters are forwarded in this endpoint's order, with the date range last, matching
            // GetEventBoxWithPaging rather than the V2 signatures.
            string filePath = eventOper.ExportEventTable(eventState, eventType, eventInfo, eventDepart, dateFrom, dateTo,
                                                out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // The path is appended to getMe.
            rst.getMe.Add(filePath);
            return rst;
        }

        /// <summary>
        /// 导出事件表格
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="eventReporter"></param>
        /// <returns></returns>
        public Results<string> ExportEventTable(string dateFrom, string dateTo,
                                            string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter)
        {
            // Uses EventManageOperV2 and the V2 filter set, with dates first and eventClass and
            // eventReporter included, unlike ExportEventTableV1.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            EventManageOperV2 eventOper = new EventManageOperV2();
            // Filters follow the same order as GetEventStateNum, so an export and a count request
            // built from the same inputs pass identical filters.
            string filePath = eventOper.ExportEventTable(dateFrom, dateTo,
                                                eventState, eventType, eventClass, eventInfo, eventDepart, eventReporter,
                                                out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // Only the returned path string is added to the reply list.
            rst.getMe.Add(filePath);
            return rst;
        }

        #region 工单管理

        /// <summary>
        /// 获取养护处理中工单列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="userID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetMaintenanceDoingCase(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string eventType, string reportInfo, string dispatchMan,
                                                        string isRead, string dateFrom, string dateTo)
        {
            // Three strings are parsed with int.TryParse, each defaulting to 0 on bad input. The
            // copies pIndex, pSize and userid hold the same values and are what the manager call
            // receives.
            Results<CaseItem> gdRst = new Results<CaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            // pageIndex is parsed before pageSize here, but both follow the same default-to-zero
            // rule.
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // A non-numeric UserID becomes 0 and is still sent to the manager; this method does
            // not reject a malformed ID.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            CaseManage caseMan = new CaseManage();
            // GetMaintenanceDoingCaseList receives the parsed user and paging values plus raw
            // filter strings; isRead and the dates stay text.
            gdRst.getMe = caseMan.GetMaintenanceDoingCaseList(userid, pIndex, pSize, sortFields, direction,
                                                                activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo,
                                                                out totalrcd, out statusCode, out statusMsg);

            // Unlike the event lists, currentPageIndex and totalRcdNum are always set, even when
            // the page index is 0. For example, pageIndex "x" yields currentPageIndex 0 together
            // with whatever total the manager reports.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取养护处理中工单列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="userID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetMaintenanceDoingCaseForValtaza(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string eventType, string reportInfo, string dispatchMan,
                                                        string isRead, string dateFrom, string dateTo)
        {
            // Same parsing and envelope as GetMaintenanceDoingCase; only the manager method
            // differs (GetMaintenanceDoingCaseListForValtaza), and the argument list is identical.
            Results<CaseItem> gdRst = new Results<CaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // UserID falls back to 0 on unparsable text, exactly as in the non-Valtaza endpoint.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            CaseManage caseMan = new CaseManage();
            // Forwards the same twelve inputs plus three outputs in the same positions as
            // GetMaintenanceDoingCase.
            gdRst.getMe = caseMan.GetMaintenanceDoingCaseListForValtaza(userid, pIndex, pSize, sortFields, direction,
                                                                activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo,
                                                                out totalrcd, out statusCode, out statusMsg);

            // Paging fields are echoed unconditionally.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取养护处理中案件列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="userID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItemV2> GetMaintenanceDoingCaseV2(string userID, int pageIndex, int pageSize, string sortFields, string direction,
                                                        string activeName, string eventType, string eventClass, string reportInfo,
                                                        string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan,
                                                        string isRead, string state)
        {
            // pageIndex and pageSize are already int and userID stays a string, so there is no
            // TryParse step; the values pass through unchanged, including zero or negative
            // numbers.
            Results<CaseItemV2> gdRst = new Results<CaseItemV2>();
            int totalrcd = 0;
            string statusCode = "", statusMsg = "";

            CaseManageV2 caseMan = new CaseManageV2();
            // Carries two date ranges as text, dateFrom/dateTo and
            // dispatchDateFrom/dispatchDateTo, plus eventClass and state filters that the
            // CaseManage variant does not take.
            gdRst.getMe = caseMan.GetMaintenanceDoingCaseList(userID, pageIndex, pageSize, sortFields, direction,
                                                                activeName, eventType, eventClass, reportInfo,
                                                                dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan,
                                                                isRead, state,
                                                                out totalrcd, out statusCode, out statusMsg);

            // currentPageIndex echoes the requested pageIndex as is, even when it is 0 or
            // negative.
            gdRst.currentPageIndex = pageIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取养护已处理工单列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="userID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetMaintenanceDoneCase(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string eventType, string reportInfo, string dispatchMan,
                                                        string isRead, string dateFrom, string dateTo)
        {
            // Parsing mirrors GetMaintenanceDoingCase: three TryParse calls with a fallback of 0
            // and copies that feed the manager call.
            Results<CaseItem> gdRst = new Results<CaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // A malformed UserID does not stop the request; it reaches the manager as 0.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            CaseManage caseMan = new CaseManage();
            // Same argument layout as the doing-list call, routed to GetMaintenanceDoneCaseList.
            gdRst.getMe = caseMan.GetMaintenanceDoneCaseList(userid, pIndex, pSize, sortFields, direction,
                                                                activeName, eventType, reportInfo, dispatchMan,
                                                                isRead, dateFrom, dateTo,
                                                                out totalrcd, out statusCode, out statusMsg);

            // Both paging fields are written regardless of the parsed values.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取养护已处理工单列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="userID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetMaintenanceDoneCaseForValtaza(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string eventType, string reportInfo, string dispatchMan, string feedbackDepart,
                                                        string isRead, string dateFrom, string dateTo)
        {
            // Like GetMaintenanceDoneCase, but it takes an extra feedbackDepart filter placed
            // after dispatchMan and before isRead.
            Results<CaseItem> gdRst = new Results<CaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // Unparsable UserID text becomes 0, following the same rule as the other work-order
            // lists.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            CaseManage caseMan = new CaseManage();
            // feedbackDepart goes in the same position it holds in the signature, after
            // dispatchMan, so the manager receives thirteen inputs before the outputs.
            gdRst.getMe = caseMan.GetMaintenanceDoneCaseListForValtaza(userid, pIndex, pSize, sortFields, direction,
                                                                activeName, eventType, reportInfo, dispatchMan, feedbackDepart,
                                                                isRead, dateFrom, dateTo,
                                                                out totalrcd, out statusCode, out statusMsg);

            // Paging fields are set unconditionally.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取养护已处理工单列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="userID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItemV2> GetMaintenanceDoneCaseV2(string userID, int pageIndex, int pageSize, string sortFields, string direction,
                                                        string activeName, string eventType, string eventClass, string reportInfo,
                                                        string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan,
                                                        string isRead, string state)
        {
            // Typed paging like GetMaintenanceDoingCaseV2; userID stays a string and no parsing
            // takes place.
            Results<CaseItemV2> gdRst = new Results<CaseItemV2>();
            int totalrcd = 0;
            string statusCode = "", statusMsg = "";

            CaseManageV2 caseMan = new CaseManageV2();
            // Same argument layout as GetMaintenanceDoingCaseV2, sent to
            // CaseManageV2.GetMaintenanceDoneCaseList.
            gdRst.getMe = caseMan.GetMaintenanceDoneCaseList(userID, pageIndex, pageSize, sortFields, direction,
                                                                activeName, eventType, eventClass, reportInfo,
                                                                dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan,
                                                                isRead, state,
                                                                out totalrcd, out statusCode, out statusMsg);

            // Echoes pageIndex as given, without a positivity check.
            gdRst.currentPageIndex = pageIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 根据caseID获取工单基本信息
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        public Results<CaseItem> GetGongDanBasicInfo(string CaseID)
        {
            // CaseID stays text. The manager's list becomes getMe, so the client gets the rows
            // found together with the status from the same call.
            Results<CaseItem> gdRst = new Results<CaseItem>();
            string statusCode = "", statusMsg = "";

            CaseManage caseMan = new CaseManage();
            // GetGongDanBaseInfo is called on CaseManage, the non-V2 manager, and returns CaseItem
            // rows.
            gdRst.getMe = caseMan.GetGongDanBaseInfo(CaseID, out statusCode, out statusMsg);
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 根据caseID获取工单基本信息
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        public Results<CaseItemV2> GetGongDanBasicInfoV2(string CaseID)
        {
            // Same flow as GetGongDanBasicInfo but through CaseManageV2.GetGongDanBaseInfoV2,
            // which returns CaseItemV2 rows.
            Results<CaseItemV2> gdRst = new Results<CaseItemV2>();
            string statusCode = "", statusMsg = "";

            CaseManageV2 caseMan = new CaseManageV2();
            // CaseID is forwarded unparsed.
            gdRst.getMe = caseMan.GetGongDanBaseInfoV2(CaseID, out statusCode, out statusMsg);
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取全部工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetAllWorkBill(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string subCenter, string workBillCode,
                                                        string dateFrom, string dateTo,
                                                        string dispatchMan, string isRead)
        {
            // Same parse-then-forward pattern as the maintenance lists, with subCenter and
            // workBillCode filters in place of eventType and reportInfo.
            Results<CaseItem> gdRst = new Results<CaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // A non-numeric UserID becomes 0.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            CaseManage caseMan = new CaseManage();
            // The dates sit between workBillCode and dispatchMan in this call, which matches the
            // signature order but differs from the maintenance lists.
            gdRst.getMe = caseMan.GetAllWorkBillInfo(userid, pIndex, pSize, sortFields, direction,
                                                    activeName, subCenter, workBillCode,
                                                    dateFrom, dateTo,
                                                    dispatchMan, isRead,
                                                    out totalrcd, out statusCode, out statusMsg);

            // Always echoes the parsed page index and the manager's total.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取全部工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetAllWorkBillForValtaza(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string subCenter, string workBillCode,
                                                        string dateFrom, string dateTo,
                                                        string dispatchMan, string isRead, string depart)
        {
            // Identical to GetAllWorkBill except for the trailing depart filter and the ForValtaza
            // manager method.
            Results<CaseItem> gdRst = new Results<CaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // Same default-to-zero parsing for UserID.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            CaseManage caseMan = new CaseManage();
            // depart is passed after isRead, matching its position at the end of this endpoint's
            // parameters.
            gdRst.getMe = caseMan.GetAllWorkBillInfoForValtaza(userid, pIndex, pSize, sortFields, direction,
                                                    activeName, subCenter, workBillCode,
                                                    dateFrom, dateTo,
                                                    dispatchMan, isRead, depart,
                                                    out totalrcd, out statusCode, out statusMsg);

            // Paging fields are filled unconditionally.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 导出工单表格
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<string> ExportWorkBillInfoV1(string UserID, string sortFields, string direction, string activeName, string subCenter,
                                                    string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead)
        {
            // Only UserID is parsed here, again to 0 on bad text. The export has no paging
            // arguments, and the path returned by ExportWorkBillInfo is appended to getMe.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";
            int userid = 0;
            int.TryParse(UserID, out userid);
            int userID = userid;

            CaseManage caseMan = new CaseManage();
            // The filters follow this endpoint's own order, with sortFields and direction first,
            // which differs from the order of the V2 export.
            string filePath = caseMan.ExportWorkBillInfo(userID, sortFields, direction, activeName, subCenter,
                                                        workBillCode, dateFrom, dateTo, dispatchMan, isRead,
                                                        out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // The reply list holds the returned path string.
            rst.getMe.Add(filePath);
            return rst;
        }

        /// <summary>
        /// 获取全部工单列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItemV2> GetAllWorkBillV2(string userID, int pageIndex, int pageSize, string sortFields, string direction,
                                                        string activeName, string eventType, string eventClass, string reportInfo,
                                                        string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo,
                                                        string dispatchMan, string depart, string isRead, string state)
        {
            // Typed paging with a string userID; the filter set matches the V2 maintenance lists
            // plus depart, which sits between dispatchMan and isRead.
            Results<CaseItemV2> gdRst = new Results<CaseItemV2>();
            int totalrcd = 0;
            string statusCode = "", statusMsg = "";

            CaseManageV2 caseMan = new CaseManageV2();
            // Forwards seventeen inputs in declared order to CaseManageV2.GetAllWorkBillInfo.
            gdRst.getMe = caseMan.GetAllWorkBillInfo(userID, pageIndex, pageSize, sortFields, direction,
                                                    activeName, eventType, eventClass, reportInfo,
                                                    dateFrom, dateTo, dispatchDateFrom, dispatchDateTo,
                                                    dispatchMan, depart,
                                                    isRead, state,
                                                    out totalrcd, out statusCode, out statusMsg);

            // Echoes pageIndex without any check.
            gdRst.currentPageIndex = pageIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取全部工单状态数量信息
        /// </summary>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="depart"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public Results<CaseItemState> GetAllWorkBillState(string userID, string activeName, string eventType, string eventClass, string reportInfo,
                                                    string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo,
                                                    string dispatchMan, string depart, string isRead, string state)
        {
            // Returns per-state counts, so only totalRcdNum is filled and currentPageIndex is left
            // alone, because there are no paging arguments to echo.
            Results<CaseItemState> gdRst = new Results<CaseItemState>();
            int totalrcd = 0;
            string statusCode = "", statusMsg = "";

            CaseManageV2 caseMan = new CaseManageV2();
            // Uses the same filters as GetAllWorkBillV2 without paging and sort, in the same
            // relative order, so a list and its counts can be requested with identical filter
            // values.
            gdRst.getMe = caseMan.GetAllWorkBillInfoState(userID, activeName, eventType, eventClass, reportInfo,
                                                    dateFrom, dateTo, dispatchDateFrom, dispatchDateTo,
                                                    dispatchMan, depart,
                                                    isRead, state,
                                                    out totalrcd, out statusCode, out statusMsg);

            // The total from the count query is the only paging-style field set.
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取处理中工单状态数量信息
        /// </summary>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public Results<CaseItemState> GetDoingWorkBillState(string userID, string activeName, string eventType, string eventClass, string reportInfo,
                                                    string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo,
                                                    string dispatchMan, string isRead, string state)
        {
            // Counts for the in-progress list; the filters match GetMaintenanceDoingCaseV2 minus
            // paging and sort.
            Results<CaseItemState> gdRst = new Results<CaseItemState>();
            int totalrcd = 0;
            string statusCode = "", statusMsg = "";

            CaseManageV2 caseMan = new CaseManageV2();
            // Calls CaseManageV2.GetMaintenanceDoingCaseListState; there is no depart filter here,
            // unlike GetAllWorkBillState.
            gdRst.getMe = caseMan.GetMaintenanceDoingCaseListState(userID, activeName, eventType, eventClass, reportInfo,
                                                    dateFrom, dateTo, dispatchDateFrom, dispatchDateTo,
                                                    dispatchMan,
                                                    isRead, state,
                                                    out totalrcd, out statusCode, out statusMsg);

            // Only totalRcdNum is written to the envelope; currentPageIndex stays untouched.
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取已处理工单状态数量信息
        /// </summary>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public Results<CaseItemState> GetDoneBillState(string userID, string activeName, string eventType, string eventClass, string reportInfo,
                                                    string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo,
                                                    string dispatchMan, string isRead, string state)
        {
            // Counts for the finished list, built the same way as GetDoingWorkBillState.
            Results<CaseItemState> gdRst = new Results<CaseItemState>();
            int totalrcd = 0;
            string statusCode = "", statusMsg = "";

            CaseManageV2 caseMan = new CaseManageV2();
            // Routed to GetMaintenanceDoneCaseListState with the same twelve inputs.
            gdRst.getMe = caseMan.GetMaintenanceDoneCaseListState(userID, activeName, eventType, eventClass, reportInfo,
                                                    dateFrom, dateTo, dispatchDateFrom, dispatchDateTo,
                                                    dispatchMan,
                                                    isRead, state,
                                                    out totalrcd, out statusCode, out statusMsg);

            // currentPageIndex is not set because the request carries no paging.
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 导出工单表格
        /// </summary>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="depart"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public Results<string> ExportWorkBillInfo(string userID, string activeName, string eventType, string eventClass, string reportInfo,
                                                string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo,
                                                string dispatchMan, string depart, string isRead, string state)
        {
            // Uses CaseManageV2 despite the variable name eventOper; the filters match
            // GetAllWorkBillV2 without paging and sort.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            CaseManageV2 eventOper = new CaseManageV2();
            // depart sits between dispatchMan and isRead, the same position as in
            // GetAllWorkBillState.
            string filePath = eventOper.ExportWorkBillInfo(userID, activeName, eventType, eventClass, reportInfo,
                                                        dateFrom, dateTo, dispatchDateFrom, dispatchDateTo,
                                                        dispatchMan, depart,
                                                        isRead, state,
                                                        out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // The file path is delivered as a list element.
            rst.getMe.Add(filePath);
            return rst;
        }

        /// <summary>
        /// 巡查上报事件
        /// </summary>
        /// <param name="pEvent"></param>
        /// <returns></returns>
        public Results<int> ReportPatrolEvent(PatrolEvent pEvent)
        {
            // The int returned by CaseManage.ReportPatrolEvent is appended to getMe, so the
            // returned eventID travels as a list element next to the status pair.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";
            CaseManage caseMan = new CaseManage();
            // The whole PatrolEvent is passed as received; nothing is checked here.
            int eventID = caseMan.ReportPatrolEvent(pEvent, out statusCode, out statusMsg);
            intRst.getMe.Add(eventID);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 巡查上报事件
        /// </summary>
        /// <param name="pEvent"></param>
        /// <returns></returns>
        public Results<int> ReportPatrolEventV2(PatrolEvent pEvent)
        {
            // Same as ReportPatrolEvent but through CaseManageV2; both accept the same PatrolEvent
            // type.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";
            CaseManageV2 caseMan = new CaseManageV2();
            // The returned eventID is kept for the reply exactly as the manager gives it.
            int eventID = caseMan.ReportPatrolEvent(pEvent, out statusCode, out statusMsg);
            intRst.getMe.Add(eventID);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 案件交办
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandOver(CaseInfo caseInfo)
        {
            // Delegates to a static method and returns its string unchanged; no envelope is built,
            // so the client reads the outcome from that text alone.
            return CaseManage.CaseHandOver(caseInfo);
        }

        /// <summary>
        /// 案件交办
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandOverV2(CaseInfo caseInfo)
        {
            // Same static delegation through CaseManageV2.CaseHandOver.
            return CaseManageV2.CaseHandOver(caseInfo);
        }

        /// <summary>
        /// 事件通过审核
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="userID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public string EventVerifyPass(string eventID, string userID, string opinion)
        {
            // Passes eventID, whereas EventVerifyNoPass and EventVerifyOnePass take caseID in the
            // same first position; all three forward their strings to static CaseManageV2 methods
            // and return the result unchanged.
            return CaseManageV2.EventVerifyPass(eventID, userID, opinion);
        }

        /// <summary>
        /// 事件未通过审核
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="userID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public string EventVerifyNoPass(string caseID, string userID, string opinion)
        {
            // caseID, userID and opinion are forwarded in order; the reply is the method's own
            // string.
            return CaseManageV2.EventVerifyNoPass(caseID, userID, opinion);
        }

        /// <summary>
        /// 重新派工流程
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="userID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public string EventVerifyOnePass(string caseID, string userID, string opinion)
        {
            // Forwards to CaseManageV2.EventVerifyOnePass with the same three strings.
            return CaseManageV2.EventVerifyOnePass(caseID, userID, opinion);
        }

        /// <summary>
        /// 案件退回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandBack(CaseInfo caseInfo)
        {
            // Static delegation to CaseManage.CaseHandBack; the whole CaseInfo is forwarded.
            return CaseManage.CaseHandBack(caseInfo);
        }

        /// <summary>
        /// 案件退回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandBackV2(CaseInfo caseInfo)
        {
            // Same as CaseHandBack but through CaseManageV2.
            return CaseManageV2.CaseHandBack(caseInfo);
        }

        /// <summary>
        /// 案件完成
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseFinish(CaseInfo caseInfo)
        {
            // Static delegation; the returned string is the only reply.
            return CaseManage.CaseFinish(caseInfo);
        }

        /// <summary>
        /// 案件完成
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseFinishV2(CaseInfo caseInfo)
        {
            // Same as CaseFinish but through CaseManageV2.
            return CaseManageV2.CaseFinish(caseInfo);
        }

        /// <summary>
        /// 查询转办人员列表
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo)
        {
            // Only stepID, direction and nextActiveName are read from caseInfo. A null caseInfo
            // makes the member access throw before CaseManage.GetHandoverTree is reached.
            return CaseManage.GetHandoverTree(caseInfo.stepID, caseInfo.direction, caseInfo.nextActiveName);
        }

        /// <summary>
        /// 案件撤回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseDrawBack(CaseInfo caseInfo)
        {
            // Forwards the CaseInfo to the static CaseManage.CaseDrawBack and returns its string.
            return CaseManage.CaseDrawBack(caseInfo);
        }

        /// <summary>
        /// 案件撤回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseDrawBackV2(CaseInfo caseInfo)
        {
            // Same as CaseDrawBack but through CaseManageV2.
            return CaseManageV2.CaseDrawBack(caseInfo);
        }

        /// <summary>
        /// 获取工单办理状态列表
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        public Results<WorkBillProcess> GetWorkBillStateInfo(string CaseID)
        {
            // The process rows from GetWorkBillState replace getMe, and the status pair from the
            // same call is copied alongside them.
            Results<WorkBillProcess> rst = new Results<WorkBillProcess>();
            string statusCode = "", statusMsg = "";
            CaseManage caseMan = new CaseManage();
            rst.getMe = caseMan.GetWorkBillState(CaseID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取工单办理状态列表
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        public Results<WorkBillProcess> GetWorkBillStateInfoV2(string CaseID)
        {
            // Calls CaseManageV2.GetWorkBillStateV2 and returns the same WorkBillProcess row type
            // as the non-V2 endpoint.
            Results<WorkBillProcess> rst = new Results<WorkBillProcess>();
            string statusCode = "", statusMsg = "";
            CaseManageV2 caseMan = new CaseManageV2();
            rst.getMe = caseMan.GetWorkBillStateV2(CaseID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取可以执行的环节名称列表
        /// </summary>
        /// <param name="whereType"></param>
        /// <returns></returns>
        public Results<CaseItem> GetActiveNamesByWhereType(string UserID, string whereType)
        {
            // UserID stays a string here, unlike the list endpoints that parse it to int; it and
            // whereType go straight to GetCurrentUserActiveNames.
            Results<CaseItem> rst = new Results<CaseItem>();
            string statusCode = "", statusMsg = "";
            CaseManage caseMan = new CaseManage();
            // The resulting CaseItem list becomes getMe, so each active name arrives inside a
            // CaseItem rather than as a plain string.
            rst.getMe = caseMan.GetCurrentUserActiveNames(UserID, whereType, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }
        #endregion
        #region 首页信息查询
        /// <summary>
        /// 首页信息统计<不分页>
        /// </summary>
        /// <param name="menuInfos"></param>
        /// <returns></returns>
        public List<MenuInfoReturns> GetHomePageCountInfo(List<HomePage> menuInfos)
        {
            // The status outputs are required by the call signature but not returned; the client
            // receives only the list of MenuInfoReturns, with no status pair beside it.
            string statusCode = "";
            string statusMsg = "";
            CaseManage caseManage = new CaseManage();
            // The incoming HomePage list is forwarded as is and the manager's result is returned
            // directly.
            return caseManage.GetHomePageCountInfos(menuInfos, out statusCode, out statusMsg);
        }

        /// <summary>
        /// 首页信息统计<不分页>
        /// </summary>
        /// <param name="menuInfos"></param>
        /// <returns></returns>
        public List<MenuInfoReturns> GetHomePageCountInfoV2(List<HomePage> menuInfos)
        {
            // Same as GetHomePageCountInfo but through CaseManageV2.GetHomePageCountInfos.
            string statusCode = "";
            string statusMsg = "";
            CaseManageV2 caseManage = new CaseManageV2();
            // Returns the manager's list unchanged; the status strings stay local to this method.
            return caseManage.GetHomePageCountInfos(menuInfos, out statusCode, out statusMsg);
        }
        #endregion

        #region 养护信息查询
        /// <summary>
        /// 获取指派人员列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetDispatchManExisted(string UserID)
        {
            // The list of dispatcher names comes back as strings and replaces getMe.
            string statusCode = "", statusMsg = "";
            Results<string> rst = new Results<string>();
            CaseManage caseMan = new CaseManage();
            // UserID is passed to GetDisPatchManList as text.
            rst.getMe = caseMan.GetDisPatchManList(UserID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取反馈部门列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetFeedbackDepartExisted(string UserID)
        {
            // Same pattern as GetDispatchManExisted, sourcing names from GetFeedbackDepartExisted.
            string statusCode = "", statusMsg = "";
            Results<string> rst = new Results<string>();
            CaseManage caseMan = new CaseManage();
            // The result replaces getMe.
            rst.getMe = caseMan.GetFeedbackDepartExisted(UserID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取指派人员列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetDispatchManExistedV2(string UserID)
        {
            // Uses CaseManageV2.GetDisPatchManListV2 in place of the CaseManage method.
            string statusCode = "", statusMsg = "";
            Results<string> rst = new Results<string>();
            CaseManageV2 caseMan = new CaseManageV2();
            // UserID is passed unparsed.
            rst.getMe = caseMan.GetDisPatchManListV2(UserID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取维修人员列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetRepairManExistedV2(string UserID, string depart)
        {
            // Takes a depart filter in addition to UserID and forwards both to
            // GetRepairManExistedV2.
            string statusCode = "", statusMsg = "";
            Results<string> rst = new Results<string>();
            CaseManageV2 caseMan = new CaseManageV2();
            // The names list becomes getMe.
            rst.getMe = caseMan.GetRepairManExistedV2(UserID, depart, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取维修班组列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetRepairGroupExistedV2(string UserID)
        {
            // The group list comes from CaseManageV2.GetDepartmentList, which takes only the
            // status outputs.
            string statusCode = "", statusMsg = "";
            Results<string> rst = new Results<string>();
            CaseManageV2 caseMan = new CaseManageV2();
            // The returned strings replace getMe.
            rst.getMe = caseMan.GetDepartmentList(out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }
        #endregion

        #region 获取查询服务接口

        /// <summary>
        /// 图层属性查询服务
        /// </summary>
        /// <param name="geometryType">空间几何类型(支持五种类型:点(POINT);线(POLYLINE);面(PLOYGON);矩形（ENVELOPE）;Geometry字符串)</param>
        /// <param name="geometry">几何体</param>
        /// <param name="inSR">空间参考系编号</param>
        /// <param name="bufdistance">缓冲距离</param>
        /// <param name="text">模糊查询条件字段内容</param>
        /// <param name="where">SQL查询</param>
        /// <param name="spatialRel">空间关系</param>
        /// <param name="returnGeometry">是否返回几何图形</param>
        /// <param name="outSR">返回几何的空间参考系编号</param>
        /// <param name="outFields">返回字段列表</param>
        /// <param name="paging">分页序列  为""则表示当前SQL查询取所有记录</param>
        /// <param name="orderby">排序 若需要按名称排序orderby=Name</param>
        /// <param name="sortType">升序（ASC）或降序（DESC）</param>
        /// <returns></returns>
        public Peldavia.MapGISCitySvr.Lawer.Map.FindResult MapQueryLayer(string geometryType, string geometry, int inSR,
             double bufdistance, string text, string where, string spatialRel, bool returnGeometry,
             int outSR, string outFields, string paging, string orderby, string sortType, string f, string limitPolygon, string limitType, int limitSR,
             short ExportFlag)
        {
            // Reads the map service name from the appSettings key MapServerName. The indexer
            // returns null when the key is absent and ToString then throws, so the setting is a
            // precondition for every query.
            string mName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"].ToString();
            // Looks up the map definition by that name; a null result is turned into a
            // FaultException, so the client receives a fault carrying the message rather than a
            // generic error.
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo minfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mName);
            if (minfo == null)
            {
                throw new FaultException("地图服务不存在");
            }
            // -1 marks "layer not found". The test below treats any negative value that way, so a
            // layer whose ID converts to a negative number would also be rejected.
            int idx = -1;

            // Scans the map's layers in order and keeps the first whose FeatureName equals the
            // literal exactly. The == comparison is ordinal and case-sensitive, and later layers
            // with the same name are ignored because of the break.
            foreach (Peldavia.MapGISCitySvr.Lawer.Map.FeatureLayer mFeatureLayer in minfo.Layers)
            {
                if (mFeatureLayer.FeatureName == "水表")
                {
                    // Convert.ToInt32 throws if the layer ID cannot be converted, and that
                    // exception is not caught here.
                    idx = Convert.ToInt32(mFeatureLayer.ID);
                    break;
                }
            }
            // Without the layer there is nothing to query, so the method stops with a
            // FaultException before any geometry work.
            if (idx < 0)
            {
                throw new FaultException("水表图层名称不存在");
            }
            #region 涉及片区关联分析
            // AreaLimitToGeo writes its results back into geometryType and geometry through out
            // parameters, so from here on both hold the values it produced and the caller's
            // originals are no longer available.
            Peldavia.MapGISCitySvr.Lawer.Base.LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            // The copies let the geometry be blanked for the filter while the original
            // geometryType is kept for the bCondition test further down.
            string tempGeometryType = geometryType, tempgeometry = geometry;
            // When AreaLimitToGeo reports "Condition", no geometry is sent to FILTER_CON; the
            // query is flagged through bCondition instead.
            if (geometryType == "Condition")
            {
                tempGeometryType = "";
                tempgeometry = "";
            }
            #endregion
            // FILTER_CON receives the map name, the layer index as text and every remaining query
            // option unchanged, including paging, orderby, sortType and f.
            Peldavia.MapGISCitySvr.Lawer.Map.FILTER_CON filCon = new Peldavia.MapGISCitySvr.Lawer.Map.FILTER_CON(mName, idx.ToString(), tempGeometryType,
                tempgeometry, inSR, bufdistance, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, sortType, f);
            // ExportFlag is copied into bExport without any range check.
            filCon.bExport = ExportFlag;
            // The test uses the rewritten geometryType rather than tempGeometryType, which is
            // already empty in the Condition case.
            if (geometryType == "Condition")
            {
                // The value 1 is the only one this method assigns to bCondition; in every other
                // case the field keeps the value FILTER_CON gave it.
                filCon.bCondition = 1;
            }

            // A new MapService is created per call, and its _MapQueryLayer result is returned
            // directly, without the Results envelope used elsewhere in this class.
            return (new Peldavia.MapGISCitySvr.Map.MapService())._MapQueryLayer(filCon);
        }

        #endregion

        #region 巡查巡检
        /// <summary>
        /// 获取巡查工单列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public Results<PatrolEventItem> GetPatrolEventList(string pageSize, string pageIndex, string startTime, string endTime, string reporterName, string departName)
        {
            // Receives the total row count from the manager; no status message output exists for
            // this call.
            int rcdNum = 0;
            Results<PatrolEventItem> rst = new Results<PatrolEventItem>();
            EventManageOper oper = new EventManageOper();
            int pSize = 0; int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            // The parsed page index is used only to echo currentPageIndex in the reply.
            int.TryParse(pageIndex, out pIndex);
            // The manager receives the original paging strings, together with the time range and
            // the reporter and department names, all as text.
            List<PatrolEventItem> gdList = oper.GetPatrolEventList(pageSize, pageIndex, startTime, endTime, reporterName, departName, out rcdNum);

            rst.say.statusCode = rcdNum + "";
            // The manager's list replaces getMe directly.
            rst.getMe = gdList;
            // totalRcdNum and currentPageIndex are set unconditionally, so a non-numeric pageIndex
            // echoes 0.
            rst.totalRcdNum = rcdNum;
            rst.currentPageIndex = pIndex;
            return rst;
        }
        #endregion

        #region GIS采集数据与泵站整理

        /// <summary>
        /// Creates a GisGatherManage and returns its ResultData for the given ID unchanged; this
        /// group of endpoints returns the manager's own result types instead of the Results
        /// envelope.
        /// </summary>
        public ResultData<string> GetProjectElement(int ID)
        {
            // A new manager per call, as everywhere in this class, so nothing is cached between
            // requests.
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();

            return manager.GetProjectElement(ID);
        }

        /// <summary>
        /// startIndex and endIndex are forwarded untouched as a range, unlike the
        /// pageIndex/pageSize pairs used by most lists here.
        /// </summary>
        public ResultData<string> FetchGatherHistoryList(int userID, int startIndex, int endIndex)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();

            // The manager's ResultData is returned without inspection.
            return manager.FetchGatherHistoryList(userID, startIndex, endIndex);

        }

        /// <summary>
        /// Returns a ResultDataTable straight from the manager. The argument list mirrors
        /// GetMaintenanceDoingCase, but the values are already typed ints, so no TryParse defaults
        /// apply.
        /// </summary>
        public ResultDataTable FetchGatherDoingList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // Twelve arguments forwarded in declared order.
            return manager.FetchGatherDoingList(userID, pageIndex, pageSize, sortFields, direction, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo);
        }


        /// <summary>
        /// Same shape as FetchGatherDoingList, routed to FetchGatherDoneList.
        /// </summary>
        public ResultDataTable FetchGatherDoneList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // Argument order matches the doing-list call exactly.
            return manager.FetchGatherDoneList(userID, pageIndex, pageSize, sortFields, direction, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo);
        }


        /// <summary>
        /// Like the doing and done lists, but workBillCode takes the position of reportInfo.
        /// </summary>
        public ResultDataTable FetchGatherAllList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string workBillCode, string dispatchMan, string isRead, string dateFrom, string dateTo)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // The twelve arguments are forwarded in declared order.
            return manager.FetchGatherAllList(userID, pageIndex, pageSize, sortFields, direction, activeName, eventType, workBillCode, dispatchMan, isRead, dateFrom, dateTo);
        }

        /// <summary>
        /// Fetches one record's details by integer id and returns the table unchanged.
        /// </summary>
        public ResultDataTable FetchGatherDetail(int id)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.FetchGatherDetail(id);
        }

        /// <summary>
        /// Takes no input and returns the string from CreateNewCase directly; the endpoint name
        /// differs from the manager method it calls.
        /// </summary>
        public string CreateGatherCase()
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.CreateNewCase();
        }

        /// <summary>
        /// Returns the reporter list from the manager without wrapping.
        /// </summary>
        public ResultData<string> FetchGatherReporters()
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.FetchGatherReporters();
        }

        /// <summary>
        /// Forwards the id and returns the manager's ResultData.
        /// </summary>
        public ResultData<string> CommitProject(int id)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.CommitProject(id);
        }

        /// <summary>
        /// CaseNO is forwarded as text and the manager's ResultWithoutData is returned as is.
        /// </summary>
        public ResultWithoutData DeleteGatherDataProject(string CaseNO)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.DeleteGatherDataProject(CaseNO);
        }
        #endregion

        #region 数据采集

        /// <summary>
        /// Returns the handover tree from GisGatherManage without any input.
        /// GetStepHandoverToUsers, by contrast, builds its tree from a step ID through CaseManage.
        /// </summary>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandOverUser()
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.GetHandOverUser();
        }

        /// <summary>
        /// The bean and userID are passed in that order; the ResultData from the manager is the
        /// reply.
        /// </summary>
        public ResultData<string> GatherDataCreateNewCase(GatherProjectBean bean, int userID)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.GatherDataCreateNewCase(bean, userID);
        }
        /// <summary>
        /// Position, Desc, Addr and imgUrls are passed as free text after the bean and userID, in
        /// declared order.
        /// </summary>
        public ResultWithoutData GatherDataReport(GatherProjectBean bean, int userID, string Position, string Desc, string Addr, string imgUrls)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // No parsing or checks happen before the manager call.
            return manager.GatherDataReport(bean, userID, Position, Desc, Addr, imgUrls);
        }
        /// <summary>
        /// Takes only the bean, with no userID, unlike GatherDataReport.
        /// </summary>
        public ResultWithoutData GatherDataUpdateReport(GatherProjectBean bean)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.GatherDataUpdateReport(bean);
        }

        /// <summary>
        /// Returns the layer definitions as the manager's typed ResultData.
        /// </summary>
        public ResultData<GatherDataLayer> GetGatherDataLayer()
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.GetGatherDataLayer();
        }

        /// <summary>
        /// Type is forwarded as a string filter.
        /// </summary>
        public ResultData<string> GetFeedbackAttr(string Type)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.GetFeedbackAttr(Type);
        }

        /// <summary>
        /// Returns the projects for the given UserID.
        /// </summary>
        public ResultData<GatherProjectBean> GetGatherDataProject(int UserID)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.GetGatherDataProject(UserID);
        }

        /// <summary>
        /// Same as GetGatherDataProject, routed to GetGatherDataProjectDone.
        /// </summary>
        public ResultData<GatherProjectBean> GetGatherDataProjectDone(int UserID)
        {
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage manager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            return manager.GetGatherDataProjectDone(UserID);
        }
        #endregion

        #region GIS数据采集流程
        /// <summary>
        /// 获取事件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<GisGahterEventItem> GetGisGatherEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string eventState, string eventClass, string eventInfo, string eventDepart, string dateFrom, string dateTo)
        {
            // Same envelope and paging gate as GetEventBoxWithPaging, but the rows are
            // GisGahterEventItem from GisGatherManage, and eventClass takes the place of
            // eventType.
            Results<GisGahterEventItem> rst = new Results<GisGahterEventItem>();
            string statusCode = "", statusMsg = "";
            int totalrcd = 0;

            int pgSize = 0, pgIndex = 0;
            int.TryParse(pageSize, out pgSize);
            // Unparsable paging text becomes 0 and disables the paging fields below.
            int.TryParse(pageIndex, out pgIndex);

            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage eventOper = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // Dates are the last filters here, after the department, matching this endpoint's
            // signature.
            List<GisGahterEventItem> enItem = eventOper.GetGisGatherEventBoxWithPaging(pgSize, pgIndex, sortFields, direction,
                                                                eventState, eventClass, eventInfo, eventDepart,
                                                                dateFrom, dateTo, out totalrcd, out statusCode, out statusMsg);

            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe = enItem;
            //返回分页查询参数
            if (pgSize > 0 && pgIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Totals are exposed only for positive size and index together with a non-blank
                // sortFields.
                rst.currentPageIndex = pgIndex;
                rst.totalRcdNum = totalrcd;
            }
            return rst;
        }

        /// <summary>
        /// 根据条件查询事件列表的各状态数量信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <returns></returns>
        public Results<EventItemState> GetGisGatherEventStateNum(string dateFrom, string dateTo,
            string eventState, string eventType, string eventClass, string eventInfo, string eventDepart)
        {
            // Counts per state for the gathering events; there is no eventReporter filter, unlike
            // GetEventStateNum.
            Results<EventItemState> rst = new Results<EventItemState>();
            string statusCode = "", statusMsg = "";

            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage eventOper = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // Seven filters are forwarded in the declared order.
            List<EventItemState> enItem = eventOper.GetGisGatherEventStateNum(dateFrom, dateTo,
                                                                eventState, eventType, eventClass, eventInfo, eventDepart,
                                                                out statusCode, out statusMsg);

            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // The counts list replaces getMe; no paging fields are set.
            rst.getMe = enItem;

            return rst;
        }

        /// <summary>
        /// 获取工单附属设施列表
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<GisGahterElementItem> GetElementInfoList(string projectID)
        {
            // The initial "0000" is overwritten, because C# requires the callee to assign both out
            // parameters before a normal return.
            string statusCode = "0000", statusMsg = "";
            Results<GisGahterElementItem> rst = new Results<GisGahterElementItem>();
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage gisManager = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // projectID is forwarded as text, and the element list replaces getMe.
            rst.getMe = gisManager.GetElementInfoList(projectID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 数据采集流程
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="flowName"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="projectID"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public Status LaunchGisGatherFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string projectID, string eventID, string opinion)
        {
            // Same shape as LaunchWXFlow, with projectID in the position of caseID, routed to
            // GisGatherManage.
            Status sts = new Status();
            string statusCode = "", statusMsg = "";
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage eventOper = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // Only the status outputs are read after this call.
            eventOper.LaunchGisGatherFlow(dispatchMan, dispatchManID, flowName, underTakeMan, projectID, eventID, opinion, out statusCode, out statusMsg);
            sts.statusCode = statusCode;
            sts.errMsg = statusMsg;
            return sts;
        }

        /// <summary>
        /// 获取处理中工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<GisGahterCaseItem> GetGisGatherDoingCase(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string eventClass, string reportInfo, string dateFrom, string dateTo)
        {
            // Parses paging and UserID to int with a fallback of 0, then always echoes the page
            // index and total.
            Results<GisGahterCaseItem> gdRst = new Results<GisGahterCaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // A non-numeric UserID reaches the manager as 0.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage caseMan = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // Ten inputs: user, paging, sort, then activeName, eventClass, reportInfo and the date
            // range.
            gdRst.getMe = caseMan.GetGisGatherDoingCase(userid, pIndex, pSize, sortFields, direction,
                                                                activeName, eventClass, reportInfo, dateFrom, dateTo,
                                                                out totalrcd, out statusCode, out statusMsg);

            // Paging fields are written unconditionally.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }


        /// <summary>
        /// 获取已完成工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<GisGahterCaseItem> GetGisGatherDoneCase(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string eventClass, string reportInfo, string dateFrom, string dateTo)
        {
            // Same pattern as GetGisGatherDoingCase, routed to GetGisGatherDoneCase.
            Results<GisGahterCaseItem> gdRst = new Results<GisGahterCaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // Bad UserID text becomes 0.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage caseMan = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // Argument order is identical to the doing-case call.
            gdRst.getMe = caseMan.GetGisGatherDoneCase(userid, pIndex, pSize, sortFields, direction,
                                                                activeName, eventClass, reportInfo, dateFrom, dateTo,
                                                                out totalrcd, out statusCode, out statusMsg);

            // The page index and total are echoed regardless of their values.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }


        /// <summary>
        /// 获取整个工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<GisGahterCaseItem> GetGisGatherAllCase(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string eventClass, string reportInfo, string dateFrom, string dateTo)
        {
            // Same pattern as the doing and done lists, routed to GetGisGatherAllCase.
            Results<GisGahterCaseItem> gdRst = new Results<GisGahterCaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // UserID falls back to 0 on bad text.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage caseMan = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // Same ten inputs as the doing and done calls.
            gdRst.getMe = caseMan.GetGisGatherAllCase(userid, pIndex, pSize, sortFields, direction,
                                                                activeName, eventClass, reportInfo, dateFrom, dateTo,
                                                                out totalrcd, out statusCode, out statusMsg);

            // Unconditional paging echo.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 获取可执行的环节名称列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="whereType"></param>
        /// <returns></returns>
        public Results<GisGahterCaseItem> GetGisGatherActiveNamesByWhereType(string UserID, string whereType)
        {
            // UserID and whereType are forwarded as strings; each active name arrives inside a
            // GisGahterCaseItem.
            Results<GisGahterCaseItem> rst = new Results<GisGahterCaseItem>();
            string statusCode = "", statusMsg = "";
            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage caseMan = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // The result list replaces getMe.
            rst.getMe = caseMan.GetGisGatherActiveNamesByWhereType(UserID, whereType, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取工单基本信息
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        public Results<GisGahterCaseItem> GetGisGatherBasicInfo(string CaseID)
        {
            // CaseID is passed unparsed, and the basic info rows replace getMe.
            Results<GisGahterCaseItem> gdRst = new Results<GisGahterCaseItem>();
            string statusCode = "", statusMsg = "";

            MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage caseMan = new MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage();
            // The status pair from this call is copied right after it.
            gdRst.getMe = caseMan.GetGisGatherBasicInfo(CaseID, out statusCode, out statusMsg);
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 采集办理
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string GisGatherCaseHandOver(CaseInfo caseInfo)
        {
            // Static delegation that returns the manager's string unchanged, with no envelope.
            return MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage.GisGatherCaseHandOver(caseInfo);
        }

        /// <summary>
        /// Forwards the CaseInfo to the static GisGatherCaseDrawBack and returns its string.
        /// </summary>
        public string GisGatherCaseDrawBack(CaseInfo caseInfo)
        {
            return MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage.GisGatherCaseDrawBack(caseInfo);
        }

        /// <summary>
        /// Static delegation to GisGatherCaseHandBack; the reply is the returned string.
        /// </summary>
        public string GisGatherCaseHandBack(CaseInfo caseInfo)
        {
            return MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage.GisGatherCaseHandBack(caseInfo);
        }

        /// <summary>
        /// Static delegation to GisGatherCaseFinish with the same CaseInfo.
        /// </summary>
        public string GisGatherCaseFinish(CaseInfo caseInfo)
        {
            return MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage.GisGatherCaseFinish(caseInfo);
        }

        /// <summary>
        /// 提交数据
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Status GisDataCommit(string projectID)
        {
            // Returns the Status built by the static GisDataCommit directly, so this method fills
            // no status fields itself.
            return MapgisCity_BRITENIX_Product.Code.DAL.GisGather.GisGatherManage.GisDataCommit(projectID);
        }

        #endregion

        #region 上报事件统计

        /// <summary>
        /// 获取上报事件部门名称列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public Results<string> GetResportEventsDepartExisted(string UserID)
        {
            // Fills getMe with the department names from GetReportDepartsList; UserID is passed as
            // text.
            string statusCode = "", statusMsg = "";
            Results<string> rst = new Results<string>();
            EventManageOper eventOper = new EventManageOper();
            // The endpoint name and the manager method name differ, but the call maps one to one.
            rst.getMe = eventOper.GetReportDepartsList(UserID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// Lists the users of one department, given by name, as strings in getMe.
        /// </summary>
        public Results<string> GetReportDepartUserList(string depart)
        {
            string statusCode = "", statusMsg = "";
            Results<string> rst = new Results<string>();
            EventManageOper eventOper = new EventManageOper();
            // depart is forwarded as is.
            rst.getMe = eventOper.GetReportDepartUserList(depart, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// Returns report records for one case; the initial "0000" is replaced by the out value on
        /// a normal return.
        /// </summary>
        public Results<CaseReportInfo> GetCaseReportInfoList(string caseID)
        {
            string statusCode = "0000", statusMsg = "";
            Results<CaseReportInfo> rst = new Results<CaseReportInfo>();
            CaseManageV2 caseMan = new CaseManageV2();
            // caseID is passed as text, and the records replace getMe.
            rst.getMe = caseMan.GetCaseReportInfoList(caseID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        #endregion

        #region 延期申请

        /// <summary>
        /// 获取延期申请列表
        /// </summary>
        /// <param name="caseID"></param>
        /// <returns></returns>
        public Results<CaseDelayInfo> GetCaseDelayInfoList(string caseID)
        {
            // Same pattern as GetCaseReportInfoList, returning CaseDelayInfo rows for the case.
            string statusCode = "0000", statusMsg = "";
            Results<CaseDelayInfo> rst = new Results<CaseDelayInfo>();
            CaseManageV2 caseMan = new CaseManageV2();
            // The status pair set by this call overwrites the initial placeholders.
            rst.getMe = caseMan.GetCaseDelayInfoList(caseID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取退单申请原因列表
        /// </summary>
        /// <param name="caseID"></param>
        /// <returns></returns>
        public Results<CaseBackInfo> GetCaseBackInfoList(string caseID)
        {
            // Same pattern, returning CaseBackInfo rows for the case.
            string statusCode = "0000", statusMsg = "";
            Results<CaseBackInfo> rst = new Results<CaseBackInfo>();
            CaseManageV2 caseMan = new CaseManageV2();
            // The manager's list replaces getMe.
            rst.getMe = caseMan.GetCaseBackInfoList(caseID, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取延期申请列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="verifyState"></param>
        /// <param name="reportType"></param>
        /// <param name="caseCode"></param>
        /// <returns></returns>
        public Results<CaseDelayVerifyInfo> GetDelayVerifyCaseList(string pageIndex, string pageSize, string sortFields, string direction,
                                                                        string verifyState, string reportType, string caseCode)
        {
            // Parses paging with the same default-to-zero rule; there is no user argument here.
            Results<CaseDelayVerifyInfo> gdRst = new Results<CaseDelayVerifyInfo>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            // pSize carries the parsed page size into the manager call.
            int pSize = pgSize;

            string statusCode = "", statusMsg = "";

            CaseManageV2 caseMan = new CaseManageV2();
            // pIndex is passed before pSize, while the signature lists pageIndex before pageSize
            // as well, so the two orders match in this method.
            gdRst.getMe = caseMan.GetDelayVerifyCaseList(pIndex, pSize, sortFields, direction,
                                                                verifyState, reportType, caseCode,
                                                                out totalrcd, out statusCode, out statusMsg);
            // Always echoes the page index and the total.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 修改审批状态
        /// </summary>
        /// <param name="delayID"></param>
        /// <param name="state"></param>
        /// <param name="verifyMan"></param>
        /// <param name="verifyGroup"></param>
        /// <returns></returns>
        public Status UpdateDelayVerifyState(string delayID, string state, string verifyMan, string verifyGroup)
        {
            // Only the status pair is returned; delayID, state, verifyMan and verifyGroup go
            // through as text in declared order.
            Status sts = new Status();
            string statusCode = "", statusMsg = "";
            CaseManageV2 eventOper = new CaseManageV2();
            // The call is made for its effect.
            eventOper.UpdateDelayVerifyState(delayID, state, verifyMan, verifyGroup, out statusCode, out statusMsg);
            sts.statusCode = statusCode;
            sts.errMsg = statusMsg;
            return sts;
        }
        #endregion

        /// <summary>
        /// 获取事件类型树形列表（包括树节点与叶节点）
        /// </summary>
        /// <param name="parentName">树节点名称</param>
        /// <param name="leafName">叶节点名称</param>
        /// <returns></returns>
        public Results<TreeData> GetEventTypeTree(string parentName, string leafName)
        {
            // parentName and leafName select the branch and leaf for the tree; the initial "0000"
            // is overwritten by the out value.
            string statusCode = "0000", statusMsg = "";
            Results<TreeData> rst = new Results<TreeData>();
            CaseManageV2 caseMan = new CaseManageV2();
            // The TreeData rows replace getMe.
            rst.getMe = caseMan.GetEventTypeTree(parentName, leafName, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        #region 物料库表
        /// <summary>
        /// 按条件获取物料库表列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Type"></param>
        /// <param name="Name"></param>
        /// <param name="Spec"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<MaterialLib> GetMaterialLibList(string UserID, string Type, string Name, string Spec, string pageSize, string pageIndex, string sortFields, string direction)
        {
            // Parses paging with int.TryParse; UserID itself is forwarded to the manager as a
            // string.
            Results<MaterialLib> gdRst = new Results<MaterialLib>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            // Bad page size text becomes 0.
            int pSize = pgSize;
            string statusCode = "", statusMsg = "";

            MaterialLibManage manger = new MaterialLibManage();
            // The signature takes pageSize before pageIndex, but the manager receives pIndex
            // before pSize; keep this swap in mind when tracing values into GetMaterialLibList.
            gdRst.getMe = manger.GetMaterialLibList(UserID, Type, Name, Spec, pIndex, pSize, sortFields, direction,
                                                                out totalrcd, out statusCode, out statusMsg);

            // The page index and total are echoed unconditionally.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 添加物料库表
        /// </summary>
        /// <returns></returns>
        public Results<int> AddMaterial(MaterialLib ml)
        {
            // The integer result of AddMaterial is appended to getMe next to the status pair.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";

            MaterialLibManage materialLibOper = new MaterialLibManage();
            // The whole MaterialLib from the request is passed on unchanged.
            int res = materialLibOper.AddMaterial(ml, out statusCode, out statusMsg);
            intRst.getMe.Add(res);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 编辑物料库表
        /// </summary>
        /// <returns></returns>
        public Results<int> EditMaterial(MaterialLib ml)
        {
            // Same shape as AddMaterial, routed to EditMaterial.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";

            MaterialLibManage materialLibOper = new MaterialLibManage();
            // The integer result is kept for the reply list.
            int res = materialLibOper.EditMaterial(ml, out statusCode, out statusMsg);
            intRst.getMe.Add(res);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 删除物料库表
        /// </summary>
        /// <param name="isRealDeleted">1-真删除(慎用)，0-标记删除</param>
        /// <param name="DeleteIds">如"'1','2','3'"</param>
        /// <returns></returns>
        public Results<int> DeleteMaterial(int isRealDeleted, string DeleteIds)
        {
            // The endpoint takes isRealDeleted first, but MaterialLibManage.DeleteMaterial
            // receives DeleteIds first, so the two arguments swap position on the way through.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";

            MaterialLibManage materialLibOper = new MaterialLibManage();
            // The returned int is appended to getMe.
            int res = materialLibOper.DeleteMaterial(DeleteIds, isRealDeleted, out statusCode, out statusMsg);
            intRst.getMe.Add(res);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 导入物料库表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userName"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Results<int> ImportMaterial(string userID, string userName, string fileName, string filePath)
        {
            // ImportMaterial takes the user and file identifiers as strings and reports through a
            // single out message.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";
            MaterialLibManage materialLibOper = new MaterialLibManage();
            // The integer result is kept for the reply list.
            int res = materialLibOper.ImportMaterial(userID, userName, fileName, filePath, out statusMsg);
            intRst.getMe.Add(res);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 数据库左联查询物料库表清库列表
        /// </summary>
        /// <returns></returns>
        public Results<MaterialLib> GetRepositoryList()
        {
            // The repository list is unpaged, so both paging fields are set to 0 explicitly rather
            // than left at their constructor values.
            Results<MaterialLib> rst = new Results<MaterialLib>();
            string statusCode = "", statusMsg = "";

            MaterialLibManage materialLibOper = new MaterialLibManage();
            // GetRepositoryList takes no out parameters, so the status strings keep the empty
            // values set above.
            rst.getMe = materialLibOper.GetRepositoryList();
            rst.currentPageIndex = 0;
            rst.totalRcdNum = 0;
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 分级查询物料信息
        /// </summary>
        /// <returns></returns>
        public Results<MaterialLib> GetMaterialByLevel(string type, string name, string spec)
        {
            // Level-based lookup by type, name and spec; only a message comes back through out.
            Results<MaterialLib> rst = new Results<MaterialLib>();
            string statusCode = "", statusMsg = "";
            MaterialLibManage materialLibOper = new MaterialLibManage();
            // The matches replace getMe, and both paging fields are then zeroed because nothing is
            // paged.
            rst.getMe = materialLibOper.GetMaterialByLevel(type, name, spec, out  statusMsg);
            rst.currentPageIndex = 0;
            rst.totalRcdNum = 0;
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 生成物料表模板
        /// </summary>
        /// <returns></returns>
        public Results<string> GenerateMaterialXlsTemplate()
        {
            // The template result becomes getMe, and the paging fields are zeroed because there is
            // nothing to page.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";
            MaterialLibManage materialLibOper = new MaterialLibManage();
            // The two status strings are passed as ordinary arguments here, not as out parameters.
            rst.getMe = materialLibOper.GenerateMaterialXlsTemplate(statusCode, statusMsg);
            rst.currentPageIndex = 0;
            rst.totalRcdNum = 0;
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        #endregion
        #region (直接)添加(+领料)(+日报)物料记录

        /// <summary>
        /// 按条件获取(直接)(+领料)(+日报)物料记录列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="CaseId"></param>
        /// <param name="Type"></param>
        /// <param name="Name"></param>
        /// <param name="Spec"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<BizMaterial> GetBizMaterialList(string UserID, string CaseId, string Type, string Name, string Spec, string pageSize, string pageIndex, string sortFields, string direction)
        {
            // Same as GetMaterialLibList with an extra CaseId filter placed after UserID.
            Results<BizMaterial> gdRst = new Results<BizMaterial>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            // Page size falls back to 0 on bad text.
            int pSize = pgSize;
            string statusCode = "", statusMsg = "";

            BizMaterialManage manger = new BizMaterialManage();
            // As in GetMaterialLibList, the manager receives the index before the size, while the
            // signature lists pageSize first.
            gdRst.getMe = manger.GetBizMaterialList(UserID, CaseId, Type, Name, Spec, pIndex, pSize, sortFields, direction,
                                                                out totalrcd, out statusCode, out statusMsg);

            // The page index and total are echoed unconditionally.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }

        /// <summary>
        /// 添加(+领料)(+日报)物料计入
        /// </summary>
        /// <returns></returns>
        public Results<int> AddBizMaterial(BizMaterial ml)
        {
            // The integer result of AddBizMaterial is appended to getMe.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";

            BizMaterialManage BizmaterialOper = new BizMaterialManage();
            // The BizMaterial is forwarded unchanged.
            int res = BizmaterialOper.AddBizMaterial(ml, out statusCode, out statusMsg);
            intRst.getMe.Add(res);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 编辑(+领料)(+日报)物料记录
        /// </summary>
        /// <returns></returns>
        public Results<int> EditBizMaterial(BizMaterial ml)
        {
            // Same shape as AddBizMaterial, routed to EditBizMaterial.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";

            BizMaterialManage BizmaterialOper = new BizMaterialManage();
            // The returned int is kept for the reply list.
            int res = BizmaterialOper.EditBizMaterial(ml, out statusCode, out statusMsg);
            intRst.getMe.Add(res);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

        /// <summary>
        /// 删除(+领料)(+日报)物料记录
        /// </summary>
        /// <param name="isRealDeleted">1-真删除(慎用)，0-标记删除</param>
        /// <param name="DeleteIds">如"'1','2','3'"</param>
        /// <returns></returns>
        public Results<int> DeleteBizMaterial(int isRealDeleted, string DeleteIds)
        {
            // As in DeleteMaterial, DeleteIds and isRealDeleted swap position between this
            // signature and the manager call.
            Results<int> intRst = new Results<int>();
            string statusCode = "", statusMsg = "";

            BizMaterialManage BizmaterialOper = new BizMaterialManage();
            // The result is appended to getMe.
            int res = BizmaterialOper.DeleteBizMaterial(DeleteIds, isRealDeleted, out statusCode, out statusMsg);
            intRst.getMe.Add(res);
            intRst.say.statusCode = statusCode;
            intRst.say.errMsg = statusMsg;
            return intRst;
        }

    /// <summary>
    /// 数据库左联查询(+领料)(+日报)物料计入清单列表
    /// </summary>
    /// <returns></returns>
        public Results<BizMaterial> GetBizRepositoryList(string CaseId)
        {
            // Unpaged list for one case; the paging fields are zeroed explicitly.
            Results<BizMaterial> rst = new Results<BizMaterial>();
            string statusCode = "", statusMsg = "";

            BizMaterialManage BizmaterialOper = new BizMaterialManage();
            // GetBizRepositoryList takes only CaseId and no out parameters, so the status strings
            // stay empty.
            rst.getMe = BizmaterialOper.GetBizRepositoryList(CaseId);
            rst.currentPageIndex = 0;
            rst.totalRcdNum = 0;
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 分级查询物料信息
        /// </summary>
        /// <returns></returns>
        public Results<BizMaterial> GetBizMaterialByLevel(string CaseId, string type, string name, string spec)
        {
            // Adds CaseId in front of the type, name and spec filters used by GetMaterialByLevel;
            // only a message comes back through out.
            Results<BizMaterial> rst = new Results<BizMaterial>();
            string statusCode = "", statusMsg = "";
            BizMaterialManage BizmaterialOper = new BizMaterialManage();
            // The matches replace getMe before the paging fields are zeroed.
            rst.getMe = BizmaterialOper.GetBizMaterialByLevel(CaseId, type, name, spec, out  statusMsg);
            rst.currentPageIndex = 0;
            rst.totalRcdNum = 0;
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取所有的(+领料)(+日报)物料消耗信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="CaseId"></param>
        /// <returns></returns>
        public Results<BizMaterial> GetAllBizMaterialList(string UserID, string CaseId)
        {
            // Returns every record for the case without paging; currentPageIndex is fixed at 0,
            // while totalRcdNum takes the manager's count.
            Results<BizMaterial> gdRst = new Results<BizMaterial>();
            int totalrcd = 0;
            string statusCode = "", statusMsg = "";

            BizMaterialManage manger = new BizMaterialManage();
            // The endpoint takes UserID before CaseId, but the manager call receives CaseId first.
            gdRst.getMe = manger.GetAllBizMaterialList(CaseId, UserID, out totalrcd, out statusCode, out statusMsg);

            gdRst.currentPageIndex = 0;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }
        #endregion

        /// <summary>
        /// 获取巡查部门列表
        /// </summary>
        /// <returns></returns>
        public DepartListResult GetPatrolDeparts()
        {
            // Returns the manager's DepartListResult directly, with no envelope or status copying.
            DepartUserOper oper = new DepartUserOper();
            return oper.GetPatrolDeparts();
        }

        /// <summary>
        /// 根据部门ID获取用户列表
        /// </summary>
        /// <param name="departID"></param>
        /// <returns></returns>
        public DepartUserListResult GetPatrolUserListByDepartID(string departID)
        {
            // departID is forwarded as text, and the user list result is returned unchanged.
            DepartUserOper oper = new DepartUserOper();
            return oper.GetPatrolUserListByDepartID(departID);
        }

        #region 三类工程

        /// <summary>
        /// 获取我的工程列表信息
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public ResultData<ThreePartConstructionEntity> FetchConstructList(string uid, string type, string startTime, string endTime, int startIndex, int endIndex, string key, string reportName)
        {
            // Static delegation; startIndex and endIndex are typed ints, while the time range, key
            // and reportName stay text.
            return ThreePartConstruction.FetchConstructList(uid, type, startTime, endTime, startIndex, endIndex, key, reportName);
        }

        /// <summary>
        /// 三类工程立项上报
        /// </summary>
        /// <param name="table"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public ResultData<string> ReportThreePartGDFormForBRARILIN(string table, List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controls)
        {
            // First write: GetThreePartData derives the main-table controls from the posted list,
            // and ReportGDForm stores them in the table named by the caller. A ResultCode of 0 or
            // below stops here and that result is returned.
            ResultData<string> rd = MapgisCity_WorkFlowForm.Code.Module.SourceEventManager.ReportGDForm(table, ThreePartConstruction.GetThreePartData(controls));
            if (rd.ResultCode > 0)
            {
                // One timestamp is taken from the local server clock and formatted as yyyy-MM-dd
                // HH:mm:ss on a 24-hour clock, then stored as the follow-up time.
                string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The parameter is reused to hold the follow-up table name, so the second write
                // always targets that table, whatever table the caller named.
                table = "CIV_THREEPART_CONSTUCTION_FOLLOW";
                // The highest ID in CIV_THREEPART_CONSTRUCTION is read back and used as the link
                // between the follow-up row and the main row.
                string id = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select top(1) ID from CIV_THREEPART_CONSTRUCTION order by ID DESC"));
                // GetFollowFiled picks the follow-up controls out of the same posted list. Two
                // controls are then appended: the link ID under CONSTRUCTIONID and the timestamp
                // under the literal follow-time field name.
                List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controlsFollow = ThreePartConstruction.GetFollowFiled(controls);
                controlsFollow.Add(ThreePartConstruction.getGDControlBase("CONSTRUCTIONID", id));
                controlsFollow.Add(ThreePartConstruction.getGDControlBase("跟进时间", time));

                // Second write, into the follow-up table. rd is overwritten, so whenever the first
                // write succeeded the caller receives this result, not the first one.
                rd = MapgisCity_WorkFlowForm.Code.Module.SourceEventManager.ReportGDForm(table, controlsFollow);
                if (rd.ResultCode < 0)
                {
                    // Only a negative ResultCode undoes the main row, deleting it by the linked
                    // ID. A ResultCode of 0 from the follow-up write leaves the main row in place
                    // and is returned as is.
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery("delete CIV_THREEPART_CONSTRUCTION where ID=" + id);
                }

                return rd;

            }
            return rd;
        }

        /// <summary>
        /// 获取工程列表集合信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ResultData<ConstructionBaseEntity> FetchConstructBaseList(string departID, string userID, string state, string key, string startTime, string endTime)
        {
            // Static delegation of the six text filters, in declared order.
            return ThreePartConstruction.FetchConstructBaseList(departID, userID, state, key, startTime, endTime);
        }

        /// <summary>
        /// 根据ID获取工程详细信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ConstructionDetailResult GetConstructionDetaiByID(string id)
        {
            // Returns the manager's ConstructionDetailResult for the id unchanged.
            return ThreePartConstruction.GetConstructionDetaiByID(id);

        }
        /// <summary>
        /// 获取工程进度跟进集合信息
        /// </summary>
        /// <param name="constructionID"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public ResultData<ConstructionFollowEntity> GetConstructFollowList(string constructionID, string startTime, string endTime)
        {
            // Forwards the construction ID and time range as text.
            return ThreePartConstruction.GetConstructFollowList(constructionID, startTime, endTime);
        }
        /// <summary>
        /// 获取最近一次的进度跟进信息
        /// </summary>
        /// <param name="constructID"></param>
        /// <returns></returns>
        public ResultData<ConstructionFollowEntity> GetLastFollowInfo(string constructID)
        {
            // The endpoint name differs from the manager method GetConstructLastFollow, but the
            // call maps one to one.
            return ThreePartConstruction.GetConstructLastFollow(constructID);
        }
        /// <summary>
        /// 工程进度跟进
        /// </summary>
        /// <param name="followEntity"></param>
        /// <returns></returns>
        public ResultWithoutData FollowReport(ConstructionFollowEntity followEntity)
        {
            // Passes the follow entity through and returns the manager's result.
            return ThreePartConstruction.FollowReport(followEntity);
        }
        #endregion

        #region 巡查统计勿删

        /// <summary>
        /// 获取事件按照事件类型统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<EventTypeStatModel> GetEventTypeStatList(string dateFrom, string dateTo, string depart)
        {
            // Per-type statistics from StatisticManage; the three filters are forwarded as text.
            Results<EventTypeStatModel> rst = new Results<EventTypeStatModel>();
            string statusCode = "", statusMsg = "";
            StatisticManage eventOper = new StatisticManage();
            // The rows replace getMe, followed by the status pair.
            rst.getMe = eventOper.GetEventTypeStatList(dateFrom, dateTo, depart, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 单个部门人员信息查询
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<EventTypeStatModel> QueryOnePersonDetailInfo(string userName, string dateFrom, string dateTo)
        {
            // Statistics for one person, identified by userName over the date range.
            Results<EventTypeStatModel> rst = new Results<EventTypeStatModel>();
            string statusCode = "", statusMsg = "";
            StatisticManage eventOper = new StatisticManage();
            // Arguments are forwarded in declared order.
            rst.getMe = eventOper.QueryOnePersonDetailInfo(userName, dateFrom, dateTo,
                                                            out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 获取单一巡查人员的日上报详情
        /// </summary>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<EventTypeStatModel> QueryOnePersonDayReportInfo(string depart)
        {
            // Takes only a department filter and returns the daily report rows.
            Results<EventTypeStatModel> rst = new Results<EventTypeStatModel>();
            string statusCode = "", statusMsg = "";
            StatisticManage eventOper = new StatisticManage();
            // The result replaces getMe.
            rst.getMe = eventOper.QueryOnePersonDayReportInfo(depart, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 导出统计表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<string> ExportEventStatic(string dateFrom, string dateTo, string depart, int bExportAllHead)
        {
            // bExportAllHead is an int flag forwarded unchanged; the returned file path is
            // appended to getMe.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // Dates and department come first, then the flag, then the status outputs.
            string filePath = eventOper.ExportEventStatic(dateFrom, dateTo, depart, bExportAllHead, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe.Add(filePath);
            return rst;
        }

        /// <summary>
        /// 获取数据显示部门列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetDepartmentList()
        {
            // This is StatisticManage.GetDepartmentList, a different method from the CaseManageV2
            // one used by GetRepairGroupExistedV2.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The department names replace getMe.
            rst.getMe = eventOper.GetDepartmentList(out  statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        #endregion

        #region 工单统计
        /// <summary>
        /// 获取管网工单列表(分页)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom">事件开始时间</param>
        /// <param name="dateTo">事件结束时间</param>
        /// <param name="depart">反馈部门</param>
        /// <param name="name">办理人姓名</param>
        /// <param name="onTimeDeadline">按时完成最大值</param>
        /// <param name="replyTimeDeadline">及时回复最大值</param>
        /// <returns></returns>
        public StatisticResults<MaintanceCase> QueryCaseListV1(int pageIndex, int pageSize, string sortFields, string direction,
                                            string dateFrom, string dateTo, string depart, string name, string onTimeDeadline, string replyTimeDeadline)
        {
            // StatisticResults adds two double aggregates, statisticNum_1 and statisticNum_2, to
            // the usual envelope, and both are filled from the manager's out values.
            StatisticResults<MaintanceCase> rst = new StatisticResults<MaintanceCase>();
            string statusCode = "", statusMsg = "";
            double statisticNum_1 = 0d, statisticNum_2 = 0d;
            int totalRcdNum = 0;

            StatisticManage eventOper = new StatisticManage();
            // The deadlines onTimeDeadline and replyTimeDeadline stay text; the outputs are the
            // total, the status pair and the two aggregates, in that order.
            rst.getMe = eventOper.QueryCaseListV1(pageIndex, pageSize, sortFields, direction,
                                                  dateFrom, dateTo, depart, name, onTimeDeadline, replyTimeDeadline,
                                                  out totalRcdNum, out statusCode, out statusMsg, out statisticNum_1, out statisticNum_2);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // The aggregates are copied whether or not paging applies.
            rst.statisticNum_1 = statisticNum_1;
            rst.statisticNum_2 = statisticNum_2;
            //返回分页查询参数
            if (pageIndex > 0 && pageSize > 0)
            {
                // The gate here checks only that index and size are positive, with no sortFields
                // condition. pageIndex 2 with pageSize 15 therefore sets both fields, while
                // pageIndex 0 leaves them unset.
                rst.currentPageIndex = pageIndex;
                rst.totalRcdNum = totalRcdNum;
            }

            return rst;
        }

        /// <summary>
        /// 根据分页查询条件导出管网工单列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom">事件开始时间</param>
        /// <param name="dateTo">事件结束时间</param>
        /// <param name="depart">反馈部门</param>
        /// <param name="name">办理人姓名</param>
        /// <returns></returns>
        public Results<string> ExportCaseListV1(int pageIndex, int pageSize, string sortFields, string direction,
                                            string dateFrom, string dateTo, string depart, string name)
        {
            // The paging and sort arguments are forwarded to the export together with the filters.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";
            int totalRcdNum = 0;
            StatisticManage eventOper = new StatisticManage();
            // The manager reports a total count through out as well as the path.
            string path = eventOper.ExportCaseListV1(pageIndex, pageSize, sortFields, direction,
                                                     dateFrom, dateTo, depart, name, out totalRcdNum,
                                                     out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            // Only the path is added to getMe.
            rst.getMe.Add(path);
            return rst;
        }

        /// <summary>
        /// 获取反馈部门列表
        /// </summary>
        /// <returns></returns>
        public Results<string> QueryCaseDealDepartV1()
        {
            // Returns the department names for the statistics filters.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The list replaces getMe.
            rst.getMe = eventOper.QueryCaseDealDepartV1(out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 查询办理人
        /// </summary>
        /// <returns></returns>
        public Results<string> QueryCaseDealPersonV1(string depart)
        {
            // Returns the handler names for one department.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // depart is forwarded as text.
            rst.getMe = eventOper.QueryCaseDealPersonV1(depart, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 查询工单情况统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <param name="doneTimeDeadline"></param>
        /// <returns></returns>
        public Results<MaintanceDealNum> QueryCaseTotalNumV1(string dateFrom, string dateTo, string depart, string doneTimeDeadline)
        {
            // doneTimeDeadline is passed as a string; the count rows replace getMe.
            Results<MaintanceDealNum> rst = new Results<MaintanceDealNum>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // Four filters are forwarded, then the status outputs.
            rst.getMe = eventOper.QueryCaseTotalNumV1(dateFrom, dateTo, depart, doneTimeDeadline,
                                                        out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 按人统计管网工单的各项指标
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<MaintanceDealNum> QueryCaseNumByPersonV1(string dateFrom, string dateTo, string depart)
        {
            // Per-person counts for the date range and department.
            Results<MaintanceDealNum> rst = new Results<MaintanceDealNum>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The result replaces getMe.
            rst.getMe = eventOper.QueryCaseNumByPersonV1(dateFrom, dateTo, depart,
                                                        out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        #endregion

        #region 在线统计

        /// <summary>
        /// 获取在线统计部门列表
        /// </summary>
        /// <returns></returns>
        public Results<string> QueryOnlineStatDepart()
        {
            // Returns the departments used by the online-rate statistics.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The list replaces getMe.
            rst.getMe = eventOper.QueryOnlineStatDepart(out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 按照时间段统计巡查人员在线率
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<PatrolOnlineRateModel> QueryPatrolOnlineRate(string dateFrom, string dateTo, string depart)
        {
            // Online rates for the date range and department, returned as PatrolOnlineRateModel
            // rows.
            Results<PatrolOnlineRateModel> rst = new Results<PatrolOnlineRateModel>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // Arguments are forwarded in declared order.
            rst.getMe = eventOper.QueryPatrolOnlineRate(dateFrom, dateTo, depart,
                                                        out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 导出巡查人员在线率统计表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<string> ExportPatrolOnlineRate(string dateFrom, string dateTo, string depart)
        {
            // Exports the same filter set as QueryPatrolOnlineRate and returns the file path in
            // getMe.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The path is kept for the reply list.
            string path = eventOper.ExportPatrolOnlineRate(dateFrom, dateTo, depart,
                                                            out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe.Add(path);
            return rst;
        }

        /// <summary>
        /// 导出人员在线统计表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="patrolerID"></param>
        /// <returns></returns>
        public Results<string> ExportPersonOnlineRate(string dateFrom, string dateTo, string patrolerID)
        {
            // Exports the rate for a single patroler, identified by patrolerID, instead of a
            // department.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The date range comes first, then the ID.
            string path = eventOper.ExportPersonOnlineRate(dateFrom, dateTo, patrolerID,
                                                            out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe.Add(path);
            return rst;
        }

        #endregion

        #region 巡查考核统计

        /// <summary>
        /// 巡查工单按时到场率、按时反馈率 
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<PatrolOnlineRateModel> QueryPatrolArriveAndFeedbackRate(string dateFrom, string dateTo, string depart)
        {
            // Reuses PatrolOnlineRateModel for the arrival and feedback rates.
            Results<PatrolOnlineRateModel> rst = new Results<PatrolOnlineRateModel>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The three filters are forwarded in declared order.
            rst.getMe = eventOper.QueryPatrolArriveAndFeedbackRate(dateFrom, dateTo, depart,
                                                        out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 巡查工单导出
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<string> ExportPatrolArriveAndFeedbackRate(string dateFrom, string dateTo, string depart)
        {
            // Exports with the same filters as QueryPatrolArriveAndFeedbackRate; the reply carries
            // the path.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The path string is appended to getMe.
            string path = eventOper.ExportPatrolArriveAndFeedbackRate(dateFrom, dateTo, depart,
                                                            out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe.Add(path);
            return rst;
        }

        /// <summary>
        /// 统计每个人的里程指标
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<PatrolDistanceModel> QueryPatrolDistanceStat(string dateFrom, string dateTo, string depart)
        {
            // Per-person distance statistics as PatrolDistanceModel rows.
            Results<PatrolDistanceModel> rst = new Results<PatrolDistanceModel>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // Arguments are forwarded as text.
            rst.getMe = eventOper.QueryPatrolDistanceStat(dateFrom, dateTo, depart,
                                                        out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 巡查部门按人统计的里程指标表导出
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public Results<string> ExportPatrolDistanceStat(string dateFrom, string dateTo, string depart)
        {
            // Exports the same filter set as QueryPatrolDistanceStat and returns the path.
            Results<string> rst = new Results<string>();
            string statusCode = "", statusMsg = "";

            StatisticManage eventOper = new StatisticManage();
            // The path is appended to getMe.
            string path = eventOper.ExportPatrolDistanceStat(dateFrom, dateTo, depart,
                                                        out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            rst.getMe.Add(path);
            return rst;
        }
        #endregion

        #region 统计报表

        /// <summary>
        /// 统计案件办理
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseDealReportModel> GetCaseDealReportList(string dateFrom, string dateTo)
        {
            // The statistics reports go through StatisticReportManage, a different manager from
            // StatisticManage; only a date range is passed.
            Results<CaseDealReportModel> rst = new Results<CaseDealReportModel>();
            string statusCode = "", statusMsg = "";

            StatisticReportManage reportManage = new StatisticReportManage();
            // The rows replace getMe.
            rst.getMe = reportManage.GetCaseDealReportList(dateFrom, dateTo, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 统计事件上报情况
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<EventReportModel> GetEventReportList(string dateFrom, string dateTo)
        {
            // Same date-range pattern, returning EventReportModel rows.
            Results<EventReportModel> rst = new Results<EventReportModel>();
            string statusCode = "", statusMsg = "";

            StatisticReportManage reportManage = new StatisticReportManage();
            // The result replaces getMe.
            rst.getMe = reportManage.GetEventReportList(dateFrom, dateTo, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 案件办理情况统计（按人）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseDealByManModel> GetCaseDealByManList(string dateFrom, string dateTo)
        {
            // Per-person case handling over the date range.
            Results<CaseDealByManModel> rst = new Results<CaseDealByManModel>();
            string statusCode = "", statusMsg = "";

            StatisticReportManage reportManage = new StatisticReportManage();
            // The result replaces getMe.
            rst.getMe = reportManage.GetCaseDealByManList(dateFrom, dateTo, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        /// <summary>
        /// 统计巡查员工作量
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<PatrolWorkloadModel> GetPatrolWorkloadList(string dateFrom, string dateTo)
        {
            // Workload rows per patroler over the date range.
            Results<PatrolWorkloadModel> rst = new Results<PatrolWorkloadModel>();
            string statusCode = "", statusMsg = "";

            StatisticReportManage reportManage = new StatisticReportManage();
            // The result replaces getMe.
            rst.getMe = reportManage.GetPatrolWorkloadList(dateFrom, dateTo, out statusCode, out statusMsg);
            rst.say.statusCode = statusCode;
            rst.say.errMsg = statusMsg;
            return rst;
        }

        #endregion

        #region 维修快讯
        /// <summary>
        /// Lists maintenance items for a timer view using the same parse-then-forward pattern as
        /// GetMaintenanceDoingCase: paging and UserID default to 0 on bad text, and the page index
        /// and total are always echoed.
        /// </summary>
        public Results<CaseItem> GetMaintenanceTimerEventList(string UserID, string pageIndex, string pageSize, string sortFields, string direction,
                                                        string activeName, string eventType, string reportInfo, string dispatchMan,
                                                        string isRead, string dateFrom, string dateTo)
        {
            Results<CaseItem> gdRst = new Results<CaseItem>();
            int totalrcd = 0;
            int pgIndex = 0, pgSize = 0, userID = 0;
            // pageIndex is parsed first; a non-numeric value becomes 0.
            int.TryParse(pageIndex, out pgIndex);
            int pIndex = pgIndex;
            int.TryParse(pageSize, out pgSize);
            int pSize = pgSize;
            // A malformed UserID reaches the manager as 0.
            int.TryParse(UserID, out userID);
            int userid = userID;
            string statusCode = "", statusMsg = "";

            CaseManage caseMan = new CaseManage();
            // Same twelve inputs as GetMaintenanceDoingCase, routed to
            // CaseManage.GetMaintenanceTimerEventList.
            gdRst.getMe = caseMan.GetMaintenanceTimerEventList(userid, pIndex, pSize, sortFields, direction,
                                                                activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo,
                                                                out totalrcd, out statusCode, out statusMsg);

            // The page index and total are written without any positivity check.
            gdRst.currentPageIndex = pIndex;
            gdRst.totalRcdNum = totalrcd;
            gdRst.say.statusCode = statusCode;
            gdRst.say.errMsg = statusMsg;
            return gdRst;
        }
        #endregion
    }
}
