/*
 * Serves the case, event and workflow operations of the service contract as a thin layer over four
 * operation classes: EventManageOper, WorkFlowManageOper, ApplyInfoOper and StaticOper. Every
 * request parameter arrives as a string. Page size and page index are parsed to integers here, and
 * everything else is passed on unchanged. The status code, message and total count that each
 * operation returns through out parameters are copied into a Results<T> envelope or a Status
 * object. Command-style methods instead return an empty string on success and concatenated error
 * text on failure. The class has no fields, and each call creates its own operation object or uses
 * a static member, so calls share no state and need no order.
 */
using System;
using System.Collections.Generic;



using CityServer.LogManager;
using Robot;
using CityServer.Lawer;
using TelnoDex;
using System.ServiceModel.Web;
using System.ServiceModel;
using MelveTec.WorkFlowModel;
namespace MelsaRio
{
    /// <summary>
    /// Carries no state between requests. Each public method builds its own envelope and operation
    /// object, so concurrent calls do not affect one another through this class.
    /// </summary>
    public class CaseManageREST : ICaseManageREST
    {
        #region 业务接口
        //测试
        public string test()
        {
            // Returns a constant without touching any operation class or the workflow engine, so
            // the reply depends only on the service being reachable.
            return "success";
        }

        /// <summary>
        /// 获取办件信息用于展示（动态排序）
        /// </summary>
        /// <param name="pageSize">每页数据</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式(ASC或DESC)</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">获取类型</param>
        /// <param name="station">行政机关</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">关键字</param> 
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="flowName">当前工作流名称</param>
        /// <param name="flowNodeName">当前工作流节点名称</param>
        /// <param name="userName">当前办理人账号</param>
        /// <returns>办件对象</returns>
        public Results<CaseItem> GetCaseOverviewBoxWithPagingForCZ(string pageSize,
                                                    string pageIndex,
                                                    string sortFields,
                                                    string direction,
                                                    string sysType,
                                                    string businessType,
                                                    string operType,
                                                    string station,
                                                    string eventState,
                                                    string eventInfo,
                                                    string dateFrom,
                                                    string dateTo,
                                                    string flowName,
                                                    string flowNodeName,
                                                    string userName)
        {
            // The data itself goes into getMe. The paging echo goes into totalRcdNum and
            // currentPageIndex. The outcome goes into say.statusCode and say.errMsg.
            Results<CaseItem> self = new Results<CaseItem>();
            // These starting values never reach the reply, because an out argument must be
            // assigned by the callee. The response carries whatever status and message the
            // operation set.
            string statusCode = "0000";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            // int.TryParse leaves the target at 0 when the text is null, empty or not an integer.
            // For example, pageIndex "abc" becomes 0 and pageSize "20" becomes 20, and the
            // operation receives those integers without further checks here.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);


            EventManageOper oper = new EventManageOper();
            // All filters are strings passed in positional order, and userName is the extra filter
            // compared with GetCaseOverviewBoxWithPaging. Because every argument has the same
            // type, swapping two of them still compiles, so any reordering must be matched against
            // the operation's signature by hand.
            self.getMe = oper.GetCaseOverviewBoxWithPagingForCZ(pageSizeInt,
                                                           pageIndexInt,
                                                           sortFields,
                                                           direction,
                                                           sysType,
                                                           businessType,
                                                           operType,
                                                           station,
                                                           eventState,
                                                           eventInfo,
                                                           dateFrom,
                                                           dateTo,
                                                           flowName,
                                                           flowNodeName,
                                                           userName,

                                                           out totalCount,
                                                           out statusCode,
                                                           out errMsg);
            // The total count is the figure the operation reports for the whole filtered set, not
            // the length of getMe. A client uses it to compute the number of pages, for example 95
            // records at page size 20 gives 5 pages.
            self.totalRcdNum = totalCount;
            // Echoes the parsed index rather than the raw text, so an unparsable pageIndex comes
            // back to the client as 0.
            self.currentPageIndex = pageIndexInt;
            self.say.statusCode = statusCode;
            self.say.errMsg = errMsg;

            return self;
        }

        /// <summary>
        /// 获得待办信息TreeView(WEB)
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public Results<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> GetHandoverTreeForWeb(CaseInfo caseInfo)
        {
            // Wraps the single tree in the envelope's list so web clients receive the same Results
            // shape as the paged queries.
            Results<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> result = new Results<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();
            string outMessage = "";
            // The tree and its message come from the shared private helper, which the mobile
            // variant also uses.
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable tree = this.GetHandoverTree(caseInfo, out outMessage);
            result.getMe.Add(tree);
            // Only the message is copied into the envelope; no status code is assigned by this
            // method.
            result.say.errMsg = outMessage;
            return result;
        }
        /// <summary>
        /// 获得待办信息TreeView(MOBILE)
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandoverTreeForMobile(CaseInfo caseInfo)
        {
            string outMessage = "";
            // Returns the bare tree without an envelope, so the message produced by the helper is
            // discarded and mobile callers receive no error text.
            return GetHandoverTree(caseInfo, out outMessage);
        }

        /// <summary>
        /// Pulls StepID, Direction and Station out of caseInfo and also passes the whole object to
        /// the static workflow operation. A null caseInfo therefore throws a NullReferenceException
        /// here before the operation is reached.
        /// </summary>
        private MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandoverTree(CaseInfo caseInfo, out string errMsg)
        {
            return WorkFlowManageOper.GetHandoverTree(caseInfo.StepID, caseInfo.Direction, caseInfo.Station, caseInfo, out errMsg);
        }


        public string CodeConvertInfo()
        {
            // Runs the code conversion over the window from the start of the current day up to the
            // current moment.
            WorkFlowManageOper codeOper = new WorkFlowManageOper();
            // Both times come from the server's local clock. For a call at 14:30:05 on day D,
            // endTime is "D 14:30:05" and the start below is just "D", which the operation
            // receives as text.
            string endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string startTime = DateTime.Now.ToString("yyyy-MM-dd");
            // The operation's string result is returned unchanged, so its format is whatever
            // CodeConvertInfo produces.
            string result = codeOper.CodeConvertInfo(startTime, endTime);
            return result;
        }

        public string FetchHotCaseFile(string hotCase, string beginTime)
        {
             // Passes both strings straight through without parsing or defaulting, so validating
             // hotCase and beginTime is left to the operation.
             WorkFlowManageOper workFlowManageOper = new WorkFlowManageOper();
             return workFlowManageOper.FetchHotCaseFile(hotCase,beginTime);
        }


        /// <summary>
        /// 热线工单数据修复同步修复结果回写
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public string HotLineSyncFix(string startTime, string endTime)
        {
            // Uses the same CodeConvertInfo operation as the daily method above, but lets the
            // caller choose the window and fills in blanks.
            WorkFlowManageOper codeOper = new WorkFlowManageOper();
            // Null, empty or whitespace-only text all count as missing. The start then falls back
            // to a fixed earliest day, so a call with no arguments reprocesses everything from
            // that day on.
            if (string.IsNullOrWhiteSpace(startTime))
            {
                startTime = "2017-09-25";
            }
            if (string.IsNullOrWhiteSpace(endTime))
            {
                // A missing end defaults to now, using the same format the daily conversion uses,
                // so both entry points hand the operation identically shaped strings.
                endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            
            // The supplied times are not parsed or range-checked here. A start later than the end
            // reaches the operation as given.
            string result = codeOper.CodeConvertInfo(startTime, endTime);
            return result;
        }




        /// <summary>
        /// 同步无治数据事件
        /// </summary>
        /// <returns></returns>
        public string FixSyncData()
        {
            // Delegates to a static workflow operation with no exception handling. Any exception
            // it throws reaches the service host instead of being turned into a string, unlike
            // FixDoingData below.
            return WorkFlowManageOper.FixSyncData();
        }

        /// <summary>
        /// 同步办件过时数据
        /// </summary>
        /// <returns></returns>
        public string FixDoingData()
        {
            // Any exception is caught and its message is returned as the ordinary string result.
            // Callers therefore see failures in the same channel as a normal reply and must tell
            // them apart by content.
            try
            {
                return WorkFlowManageOper.FixDoingData();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 撤回至网格级状态
        /// </summary>
        /// <param name="param">撤回参数</param>
        /// <returns></returns>
        public Status Back2JDY(FlowInfoPostParam param)
        {
            // The Status object built by the static operation is returned as is, so its statusCode
            // and errMsg are entirely the operation's.
            return WorkFlowManageOper.Back2JDY(param);
        }

        /// <summary>
        /// 进入工作流后流程走转到下一个环节数据处理
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public string PostFlowNodeHandoverData(string caseNO, string options)
        {
            // Follows the command pattern used throughout this class: the operation returns error
            // text, and an empty reply means success.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            WorkFlowManageOper eventManageOper = new WorkFlowManageOper();

            // statusCode is filled by the operation but is not part of this method's reply. Only
            // the two text values decide the result.
            string errorMsg = eventManageOper.PostFlowNodeHandoverData(caseNO, options, out statusCode, out outMessage);
            // Whitespace-only error text counts as success, just like an empty one.
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // The two texts are joined with no separator. For example, "Node missing" and
                // "step 3" become "Node missingstep 3".
                result = errorMsg + outMessage;
            }
            return result;
        }

        /// <summary>
        /// 工作流申请退单接口
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <param name="applyMan">申请人</param>
        /// <param name="applyReason">申请原因</param>
        /// <returns> 成功返回空，失败返回信息</returns>
        public string ApplyBackInfo(string caseNo, string applyMan, string applyReason)
        {
            // Returns an empty string when the operation reports no error, matching the documented
            // contract for this method.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            WorkFlowManageOper eventManageOper = new WorkFlowManageOper();

            // caseNo, applyMan and applyReason are forwarded unchecked, so an empty applicant or
            // reason is judged by the operation, not here.
            string errorMsg = eventManageOper.ApplyBackInfo(caseNo, applyMan, applyReason, out statusCode, out outMessage);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // On failure the operation's error text comes first and its extra message is
                // appended directly after it.
                result = errorMsg + outMessage;
            }
            return result;
        }

        /// <summary>
        /// 工作流申请延期接口
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <param name="applyMan">申请人账号</param>
        /// <param name="applyReason">延期原因</param>
        /// <param name="dealyTo">延期到期时间</param>
        /// <returns></returns>
        public string ApplyPostponeInfo(string caseNo, string applyMan, string applyReason, string dealyTo)
        {
            // Same contract as ApplyBackInfo: an empty string is success and anything else is the
            // error text followed by the message.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            WorkFlowManageOper eventManageOper = new WorkFlowManageOper();

            // dealyTo stays a string here. Parsing it as a date and checking that it lies in the
            // future, if done at all, happens inside the operation.
            string errorMsg = eventManageOper.ApplyPostponeInfo(caseNo, applyMan, applyReason, dealyTo, out statusCode, out outMessage);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                result = errorMsg + outMessage;
            }
            return result;
        }

        /// <summary>
        /// 热线部门加载延期信息
        /// </summary>
        public string HotlineApplyDelayInfo(string eventMainTable, string eventCode, string opinion, string delayTo, string applyMan)
        {
            // Takes the event's main table name and event code instead of a case number, and
            // otherwise follows the empty-on-success pattern.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            WorkFlowManageOper eventManageOper = new WorkFlowManageOper();
            // eventMainTable is forwarded verbatim to the operation, which decides how the name is
            // used.
            string errorMsg = eventManageOper.HotlineApplyDelayInfo(eventMainTable, eventCode, opinion, delayTo, applyMan, out statusCode, out outMessage);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // The statusCode out value is not used in building this reply; only the two text
                // values reach the caller.
                result = errorMsg + outMessage;
            }
            return result;
        }

        /// <summary>
        /// 定时将过期案件状态改为：公众监督
        /// </summary>
        /// <returns></returns>
        public string InsertTimeOutCaseInfo()
        {
            // Takes no parameters and returns the operation's text unchanged. Which cases count as
            // overdue is decided entirely inside ApplyInfoOper.
            ApplyInfoOper applyOper = new ApplyInfoOper();
            string result = applyOper.InsertTimeOutCaseInfo();
            return result;
        }

        /// <summary>
        /// 获取退单申请信息
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">当前号码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="eventInfo">事件关键字</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        public Results<ApplyBackModel> GetApplyBackListInfo(string pageSize, string pageIndex, string sortFields, string direction, string eventInfo, string dateFrom, string dateTo)
        {
            // Uses the same paging steps as the case overview: parse page size and index,
            // delegate, then copy totals and status into the envelope.
            Results<ApplyBackModel> result = new Results<ApplyBackModel>();
            string statusCode = "0000";
            string outMessage = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            // An unparsable page size becomes 0 here, and the operation receives that 0 as the
            // page size.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            ApplyInfoOper applyOper = new ApplyInfoOper();
            // Sort field, direction and date range are passed as raw strings, so their validation
            // happens inside ApplyInfoOper.
            result.getMe = applyOper.GetApplyBackListInfo(pageSizeInt, pageIndexInt, sortFields, direction, eventInfo, dateFrom, dateTo,
                                                            out totalCount, out statusCode, out outMessage);

            // currentPageIndex is always set from the parsed value here, unlike the event box
            // queries, which set it only under a condition.
            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }

        /// <summary>
        /// 获取延期申请信息
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">当前号码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="eventInfo">事件关键字</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        public Results<ApplyPostponeModel> GetApplyPostponeListInfo(string pageSize, string pageIndex, string sortFields, string direction, string eventInfo, string dateFrom, string dateTo)
        {
            // Mirror of GetApplyBackListInfo for postponement requests: identical parameters and
            // envelope handling, with a different operation and model type.
            Results<ApplyPostponeModel> result = new Results<ApplyPostponeModel>();
            string statusCode = "0000";
            string outMessage = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            // Both values default to 0 when the text cannot be parsed.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            ApplyInfoOper applyOper = new ApplyInfoOper();
            // Totals, status and message come back through out parameters and are copied into the
            // envelope below.
            result.getMe = applyOper.GetApplyPostponeListInfo(pageSizeInt, pageIndexInt, sortFields, direction, eventInfo, dateFrom, dateTo,
                                                            out totalCount, out statusCode, out outMessage);

            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }


        /// <summary>
        /// 审批退单申请信息
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="assess">审核人</param>
        /// <param name="assessDept">审核人部门</param>
        /// <param name="Opinion">意见</param>
        /// <param name="isAgree">是否同意</param>
        /// <returns></returns>
        public string AgreeApplyBackInfo(string ID, string assess, string assessDept, string Opinion, string isAgree)
        {
            // Records an approval decision on a return request and reports the outcome as text,
            // empty on success.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            ApplyInfoOper applyOper = new ApplyInfoOper();

            // isAgree is forwarded as a string, so which values count as agreement is decided by
            // the operation.
            string errorMsg = applyOper.AgreeApplyBackInfo(ID, assess, assessDept, Opinion, isAgree, out statusCode, out outMessage);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // The reply joins the error text and message directly, with no separator between
                // them.
                result = errorMsg + outMessage;
            }
            return result;
        }

        /// <summary>
        /// 审批延期申请
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="assess">审核人账号</param>
        /// <param name="assessDept">审核人姓名</param>
        /// <param name="Opinion">意见</param>
        /// <param name="isAgree">是否同意</param>
        /// <returns>成功返回空，失败返回信息</returns>
        public string AgreeApplyPostponeInfo(string ID, string assess, string assessDept, string Opinion, string isAgree)
        {
            // Same decision flow as AgreeApplyBackInfo, applied to postponement requests.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            ApplyInfoOper applyOper = new ApplyInfoOper();

            // ID is passed as text and not checked here, so an empty or non-numeric ID is handled
            // by the operation.
            string errorMsg = applyOper.AgreeApplyPostponeInfo(ID, assess, assessDept, Opinion, isAgree, out statusCode, out outMessage);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // Failure text is the operation's error followed directly by its message.
                result = errorMsg + outMessage;
            }
            return result;
        }

        /// <summary>
        /// Pages through the overdue cases that ApplyInfoOper reports. It uses the same parse,
        /// delegate and copy steps as the other application lists.
        /// </summary>
        public Results<CaseTimeOutModel> GetTimeOutCaseInfo(string pageSize, string pageIndex, string sortFields, string direction, string eventInfo, string dateFrom, string dateTo)
        {
            Results<CaseTimeOutModel> result = new Results<CaseTimeOutModel>();
            string statusCode = "0000";
            string outMessage = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            // Unparsable paging text yields 0 for that value.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            ApplyInfoOper applyOper = new ApplyInfoOper();
            // Filters are forwarded as strings in positional order, matching the operation's
            // parameter list.
            result.getMe = applyOper.GetTimeOutCaseInfo(pageSizeInt, pageIndexInt, sortFields, direction, eventInfo, dateFrom, dateTo,
                                                            out totalCount, out statusCode, out outMessage);
            // Totals and the parsed page index are copied into the envelope unconditionally.
            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }

        /// <summary>
        /// QueryEventBox
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="area"></param>
        /// <param name="sysType">来源系统</param>
        /// <returns>用于事件总览</returns>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState,
                                                                 string eventName, string eventInfo, string reportDepart, string reporter,
                                                                 string dateFrom, string dateTo, string area, string sysType)
        {

            // Unlike the case boxes, the status starts empty here, though the operation overwrites
            // it through the out parameter either way.
            Results<EventItem> result = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            // Parsed in size-then-index order, which has no effect on the result since the two
            // parses are independent.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            EventManageOper oper = new EventManageOper();
            // area and sysType are the filters that distinguish this query from
            // GetEventOverviewWithPaging, which takes a station and a sameStation mode instead.
            List<EventItem> eventList = oper.GetEventBoxWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                userID, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, area, sysType, out totalCount, out statusCode, out errMsg);
            // Status and message are copied before the paging check, so they reach the client
            // whether or not paging fields are set.
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = eventList;
            // The paging echo is filled only for a real paged request. Page size "20", index "2"
            // and sort "ID" set both fields. If sortFields is blank, or either number parses to 0
            // or less, both fields keep whatever value the Results object already holds.
            if (pageSizeInt > 0 && pageIndexInt > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {

                result.currentPageIndex = pageIndexInt;
                result.totalRcdNum = totalCount;
            }

            return result;
        }

        /// <summary>
        /// 事件2结案
        /// </summary>
        /// <returns></returns>
        public string EventColseInfo(string eventMainTable, string eventCode, string eventState, string opinion, string operateMan, string responsibleMan)
        {
            // Closes an event identified by its main table and code and returns empty text on
            // success.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            EventManageOper eventManageOper = new EventManageOper();

            // operateMan and responsibleMan are forwarded unchecked along with the target
            // eventState.
            string errorMsg = eventManageOper.EventColseInfo(eventMainTable, eventCode, eventState, opinion, operateMan, responsibleMan, out statusCode, out outMessage);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // The failure reply joins the operation's error and message with no separator.
                result = errorMsg + outMessage;
            }
            return result;
        }

        /// <summary>
        /// 事件是否已经受理 可以修改事件信息
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public string EventIsAssignInfo(string eventCode)
        {
            // The reply is empty when the operation returns no error text. Otherwise it is the
            // error and message joined together. Whether an empty reply means the event may be
            // edited depends on how the operation reports its check.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            EventManageOper eventManageOper = new EventManageOper();

            // Only the event code is sent, and the status code returned is not included in the
            // reply.
            string errorMsg = eventManageOper.EventIsAssignInfo(eventCode, out statusCode, out outMessage);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                result = errorMsg + outMessage;
            }
            return result;
        }

        /// <summary>
        /// 事件的办理过程
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public CityServer.Lawer.ResultData<string> GetProcessInfo(string caseNo)
        {
            // Returns the operation's ResultData object as is. The out status and message are
            // filled but do not reach the caller, so any error must be carried inside the
            // ResultData.
            string outMessage = "";
            string statusCode = "";
            EventManageOper eventManageOper = new EventManageOper();

            // caseNo is forwarded without checks, so an unknown number is handled by the
            // operation.
            CityServer.Lawer.ResultData<string> results = eventManageOper.GetProcessInfo(caseNo, out statusCode, out outMessage);

            return results;
        }

        /// <summary>
        /// 事件的办理结果
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public CityServer.Lawer.ResultData<string> GetFeedbackInfo(string caseNo)
        {
            // Same shape as GetProcessInfo, but asks the operation for the feedback on the case
            // instead of its processing steps.
            string outMessage = "";
            string statusCode = "";
            EventManageOper eventManageOper = new EventManageOper();

            // The ResultData is returned as built by the operation, and the out values are not
            // copied anywhere.
            CityServer.Lawer.ResultData<string> results = eventManageOper.GetFeedbackInfo(caseNo, out statusCode, out outMessage);

            return results;
        }

        /// <summary>
        /// 是否进入热线工作流
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public string EventIsHotlineInfo(string eventName, string eventCode)
        {
            // Uses the empty-on-no-error pattern, passing both the event name and the event code
            // to the operation.
            string result = "";
            string outMessage = "";
            string statusCode = "";
            EventManageOper eventManageOper = new EventManageOper();

            // The two identifiers are forwarded unchanged, so an empty name or code is judged by
            // the operation.
            string errorMsg = eventManageOper.EventIsHotlineInfo(eventName, eventCode, out statusCode, out outMessage);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // A non-blank error yields error text followed directly by the message.
                result = errorMsg + outMessage;
            }
            return result;
        }

        public Results<string> getTrueFlowInfo(string flowName, string eventCode)
        {
            // Reports through the Results envelope instead of a bare string, combining the text
            // pattern with an explicit status.
            Results<string> result = new Results<string>();
            string outMessage = "";
            string statusCode = "";
            EventManageOper eventManageOper = new EventManageOper();

            string errorMsg = eventManageOper.getTrueFlowInfo(flowName, eventCode, out statusCode, out outMessage);
            // The list gains an entry only when the operation returns non-blank error text. On an
            // empty reply getMe keeps its initial contents.
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                // The added entry is the error followed by the message with no separator. The same
                // message is also copied into say.errMsg below.
                result.getMe.Add(errorMsg + outMessage);
            }
            // Status and message are set in every case, so a client can read say.statusCode
            // without checking the list.
            result.say.errMsg = outMessage;
            result.say.statusCode = statusCode;
            return result;
        }


        /// <summary>
        /// 获得可退单节点
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public Results<string> GetRollbackArbitrarilyNodeInfo(string caseNo,string flowName)
        {
            // Lists the nodes a case can be returned to in the named flow, as strings from
            // WorkFlowManageOper.
            Results<string> results = new Results<string>();
            string outMessage = "";
            string statusCode = "";
            WorkFlowManageOper eventManageOper = new WorkFlowManageOper();
            // The list object from the operation replaces getMe entirely, so its contents, and
            // whether it can be null, are up to the operation.
            results.getMe = eventManageOper.GetRollbackArbitrarilyNodeInfo(caseNo, flowName, out statusCode, out outMessage);
             results.say.statusCode = statusCode;
            results.say.errMsg = outMessage;
            return results;
        }

        /// <summary>
        /// 任意退回至指定节点
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public Status BackToEveryNodeData(FlowInfoPostParam param)
        {
            // Builds its Status from the operation's out values, whereas Back2JDY returns a Status
            // the operation built itself.
            Status result = new Status();
            string outMessage = "";
            string statusCode = "";
            WorkFlowManageOper eventManageOper = new WorkFlowManageOper();
            // The operation's integer return value is not copied into the reply; only the status
            // code and message reach the caller.
            int isFlag = eventManageOper.BackToEveryNodeData(param, out statusCode, out outMessage);
            result.statusCode = statusCode;
            result.errMsg = outMessage;
           
            return result;
        }


        /// <summary>
        /// 获取区域领导受理情况
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<AreaAdministratorAccept> GetAreaAdministratorAcceptCaseInfo(string dateFrom, string dateTo)
        {
            // Takes only a date range and returns the operation's per-area rows with its status
            // and message.
            Results<AreaAdministratorAccept> results = new Results<AreaAdministratorAccept>();
            string statusCode = "";
            string errMsg = "";

            WorkFlowManageOper caseOper = new WorkFlowManageOper();
            // The date strings go through unparsed, so their format is whatever
            // GetAreaAdministratorAcceptCaseInfo expects.
            results.getMe = caseOper.GetAreaAdministratorAcceptCaseInfo(dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 维修派遣人员维修处置
        /// </summary>
        /// <param name="dateFrom">开始时间</param> 
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns> 
        public Results<string> GetRepairRecordStaticsList(string dateFrom, string dateTo)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string outMessage = "";

            // Calls a static member of StaticOper, so no instance is created. The operation's list
            // replaces getMe, and the status and message are copied below.
            result.getMe = StaticOper.GetRepairRecordStaticsList(dateFrom, dateTo, out statusCode, out outMessage);
            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }

        /// <summary>
        /// 待派遣的维修事件导出功能
        /// </summary>
        /// <param name="dateFrom">开始时间</param> 
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns> 
        public Results<string> GetRepairRecordStaticsListExport(string dateFrom, string dateTo)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string outMessage = "";

            // Same static call shape as the statistics list above; this operation returns the rows
            // prepared for export.
            result.getMe = StaticOper.GetRepairRecordStaticsListExport(dateFrom, dateTo, out statusCode, out outMessage);
            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }

        /// <summary>
        /// 批量导出巡查上报事件
        /// </summary>
        /// <param name="dateFrom">开始时间</param> 
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns> 
        public Results<string> GetPatrolReportEventList(string dateFrom, string dateTo)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string outMessage = "";

            // Returns patrol-reported events for the range as strings, using the same static call
            // and status copying as the other reports.
            result.getMe = StaticOper.GetPatrolReportEventList(dateFrom, dateTo, out statusCode, out outMessage);
            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }

        /// <summary>
        /// 按热线类型统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param> 
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns> 
        public Results<string> GetHotlineEventTypeList(string dateFrom, string dateTo)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string outMessage = "";

            // Produces the hotline statistics grouped by type for the given range, again through a
            // static StaticOper member.
            result.getMe = StaticOper.GetHotlineEventTypeList(dateFrom, dateTo, out statusCode, out outMessage);
            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }

        /// <summary>
        /// 按热线指派区域统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param> 
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns> 
        public Results<string> GetHotlineEventByAreaList(string dateFrom, string dateTo)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string outMessage = "";

            // Produces the hotline statistics grouped by assigned area for the range, with the
            // same envelope handling as the type breakdown.
            result.getMe = StaticOper.GetHotlineEventByAreaList(dateFrom, dateTo, out statusCode, out outMessage);
             result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }

        /// <summary>
        /// 获取热线工单信息
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">当前号码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="timeType">时间类型</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="keyInfo">关键字</param>
        /// <returns></returns>
        public Results<HotlineCase> GetHotlineCaseList(string pageSize,
                                                       string pageIndex,
                                                       string sortFields,
                                                       string direction,
                                                       string timeType,
                                                       string dateFrom,
                                                       string dateTo,
                                                       string keyInfo)
        {
            // The only StaticOper-backed query here that pages, so it parses page size and index
            // like the case boxes.
            Results<HotlineCase> result = new Results<HotlineCase>();
            string statusCode = "0000";
            string outMessage = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            // Uses an instance of StaticOper, while the statistics methods above call static
            // members of the same class.
            StaticOper applyOper = new StaticOper();
            // timeType chooses which time field the date range applies to, and it is forwarded as
            // text for the operation to interpret.
            result.getMe = applyOper.GetHotlineCaseList(pageSizeInt, pageIndexInt, sortFields, direction,
                                                         timeType, dateFrom, dateTo, keyInfo,
                                                            out totalCount, out statusCode, out outMessage);

            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;

            return result;
        }


        /// <summary>
        /// 导出热线工单信息
        /// </summary>
        /// <param name="timeType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="keyInfo"></param>
        /// <returns></returns>
        public Results<HotlineCase> ExportHotlineCaseList(string timeType,
                                                       string dateFrom,
                                                       string dateTo,
                                                       string keyInfo)
        {
            // Export variant of the hotline list: it takes no paging or sort parameters and sets
            // no totals, so totalRcdNum and currentPageIndex are left as the Results object holds
            // them.
            Results<HotlineCase> result = new Results<HotlineCase>();
            string statusCode = "";
            string outMessage = "";
            StaticOper applyOper = new StaticOper();
            // The filters match GetHotlineCaseList without the paging ones, so an export selects
            // the same records as the paged list under the same filters.
            result.getMe = applyOper.ExportHotlineCaseList(timeType, dateFrom, dateTo, keyInfo,
                                                            out statusCode, out outMessage);

            result.say.statusCode = statusCode;
            result.say.errMsg = outMessage;
            return result;
        }





        /// <summary>
        /// Same case overview query as the CZ variant but without a userName filter and with an
        /// extra eventType filter placed after sysType.
        /// </summary>
        public Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize,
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
                                                    string flowName,
                                                    string flowNodeName)
        {
            Results<CaseItem> self = new Results<CaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            EventManageOper oper = new EventManageOper();

            // Positional string arguments: eventType must stay between sysType and businessType to
            // match the operation, because a swap would still compile.
            self.getMe = oper.GetCaseOverviewBoxWithPaging(pageSizeInt,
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

                                                           out totalCount,
                                                           out statusCode,
                                                           out errMsg);
            // Totals and the parsed page index are copied unconditionally, unlike the event boxes.
            self.totalRcdNum = totalCount;
            self.currentPageIndex = pageIndexInt;
            self.say.statusCode = statusCode;
            self.say.errMsg = errMsg;

            return self;
        }


        /// <summary>
        /// 获取业务超时办件信息用于展示（动态排序）
        /// </summary>
        /// <param name="pageSize">每页数据</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式(ASC或DESC)</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">获取类型</param>
        /// <param name="station">行政机关</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">关键字</param> 
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="flowName">当前工作流名称</param>
        /// <param name="flowNodeName">当前工作流节点名称</param>
        /// <param name="isDelay">是否延期</param>
        /// <returns>办件对象</returns>
        public Results<CaseItem> GetCaseOverviewForDelayBoxWithPaging(string pageSize,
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
                                                      string flowName,
                                                      string flowNodeName,
                                                      string isDelay)
        {
            // Adds an isDelay filter to the overview query. The delay flag is forwarded as text,
            // so its accepted values are set by the operation.
            Results<CaseItem> self = new Results<CaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            // Unparsable paging text becomes 0 before delegation.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            EventManageOper oper = new EventManageOper();

            // isDelay is passed last, just before the out parameters, matching this method's
            // parameter order.
            self.getMe = oper.GetCaseOverviewForDelayBoxWithPaging(pageSizeInt,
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
                                                           isDelay,

                                                           out totalCount,
                                                           out statusCode,
                                                           out errMsg);
            // The envelope is filled the same way as in the other case overview methods.
            self.totalRcdNum = totalCount;
            self.currentPageIndex = pageIndexInt;
            self.say.statusCode = statusCode;
            self.say.errMsg = errMsg;

            return self;
        }

        /// <summary>
        /// QueryEventBox
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation">0-所有机构，1-当前机构，2-下级机构</param>
        /// <param name="sysType">来源系统</param>
        /// <returns>用于事件总览</returns>
        public Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState,
                                                                string eventName, string eventInfo, string reportDepart, string reporter,
                                                                string dateFrom, string dateTo, string sameStation, string sysType)
        {

            // Event overview for a station. sameStation selects all, current or subordinate
            // organisations according to the documented values 0, 1 and 2, and is forwarded as a
            // string.
            Results<EventItem> result = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            EventManageOper oper = new EventManageOper();
            // Compared with GetEventBoxWithPaging, station comes right after userID and
            // sameStation replaces area. Keeping the positional order in step with the operation
            // is essential because every argument is a string.
            List<EventItem> eventList = oper.GetEventOverviewWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                userID, station, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out totalCount, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = eventList;
            // Uses the same guard as the event box. A request without positive paging numbers and
            // a non-blank sort field gets the list, status and message, but no page index or total
            // count.
            if (pageSizeInt > 0 && pageIndexInt > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {

                result.currentPageIndex = pageIndexInt;
                result.totalRcdNum = totalCount;
            }

            return result;
        }

        /// <summary>
        /// 获取办件信息(包括待办和他办)
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <param name="pageSize">每页数据</param>
        /// <param name="pageIndex">当前页码</param>
        /// <returns></returns>
        public Results<CaseItem> GetStardEventDoingBox(string userID,
                                              string pageSize,
                                              string pageIndex,
                                              string sortFields,
                                              string direction,
                                              string sysType,
                                              string businessType,
                                              string operType,
                                              string eventState,
                                              string flowName,
                                              string flowNodeName,
                                              string eventInfo,
                                              string dateFrom,
                                              string dateTo,
                                              string isReaded)
        {
            // Returns the current user's in-progress cases by delegating to
            // GetCurrentUserDoingBox. The userID parameter comes before the paging parameters
            // here, unlike the other case boxes.
            Results<CaseItem> self = new Results<CaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            // Unparsable paging text becomes 0.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            EventManageOper oper = new EventManageOper();
            // isReaded is forwarded as text. eventState comes before flowName in this call, while
            // the done box below uses the opposite order, so each call must follow its own
            // operation's signature.
            self.getMe = oper.GetCurrentUserDoingBox(userID,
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

                                                     out totalCount,
                                                     out statusCode,
                                                     out errMsg);
            // Totals and paging echo are copied without the guard that the event boxes use.
            self.totalRcdNum = totalCount;
            self.currentPageIndex = pageIndexInt;
            self.say.statusCode = statusCode;
            self.say.errMsg = errMsg;

            return self;
        }

        /// <summary>
        /// 获取已办箱办件基本信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo">关键字</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetStardEventDoneBox(string userID,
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
                                               string dateTo)
        {

            // Starts the status empty instead of "0000", which makes no difference because the out
            // parameter always overwrites it.
            Results<CaseItem> self = new Results<CaseItem>();
            string statusCode = "";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int totalCount = 0;

            // Unparsable paging text becomes 0.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            EventManageOper oper = new EventManageOper();
            // eventType sits after sysType, and flowName and flowNodeName come before eventState,
            // matching this method's own parameter order. Since every argument is a string, a
            // reordering would still compile.
            self.getMe = oper.GetCurrentUserDoneBox(userID,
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
                                                     out errMsg);
            // Totals, page index, status and message are copied into the envelope in the same way
            // as for the in-progress box.
            self.totalRcdNum = totalCount;
            self.currentPageIndex = pageIndexInt;
            self.say.statusCode = statusCode;
            self.say.errMsg = errMsg;

            return self;
        }
        #endregion

    }
}
