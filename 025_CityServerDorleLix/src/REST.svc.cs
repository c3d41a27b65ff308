/*
 * Exposes the IREST service operations as thin wrappers over the data-access layer. Each method
 * parses any string paging arguments, creates a fresh EventManageOper_GH (or PatrolDataOper,
 * MessageOper or MaintenanceOper) for that call alone, and forwards its arguments. It then copies
 * the callee's out status code and error message either into a Status or into the say part of a
 * Results envelope. List data travels in getMe, and paged queries also report currentPageIndex and
 * totalRcdNum. REST keeps no fields, so calls share no state here and need no particular order. No
 * method catches exceptions, so a throwing DAL call ends the request with that exception.
 */
namespace CityServer.DorleLix
{
    using CityServer.DorleLix.DAL.EventManage;
    using CityServer.DorleLix.DAL.MessageSendOut;
    using CityServer.DorleLix.DAL.PatrolDataOper;
    using CityServer.DorleLix.Model;
    using CityServer.Lawer;
    using GAgreements;
    using Newtonsoft.Json;
    using Robot;
    using System;
    using System.Collections.Generic;
    using TelnoDex;

    /// <summary>
    /// Holds no fields. Every operation builds its own data-access object, so nothing one call does
    /// in this class carries over to the next, and all persistence and business rules sit behind
    /// the DAL calls.
    /// </summary>
    public class REST : IREST
    {
        public string test()
        {
            #region 测试数据库是否连接成功

            // A database connectivity probe: it runs a one-row scalar query against FLOW_USERS and
            // reports either the error text or the fetched value as a string.
            string err = "";
            // ExecuteScalar fills err alongside the scalar result. DBTool.ToString turns that
            // result into the returned text, so tmp is computed even when the query failed.
            string tmp = CityServer.Lawer.DBTool.ToString(Lawer.DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out err));
            // A non-empty err takes precedence over the value, so a failed query returns the
            // failure message in place of the column value and the caller cannot tell them apart
            // by type.
            if (err != "")
                return err;
            else
                return tmp;

            #endregion
        }
        /// <summary>
        /// 手工派单作废（区分通讯建设项目或广电施工项目）
        /// </summary>
        /// <param name="EventCode"></param>
        /// <param name="invalidReason"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status InvalidTouchPass(string EventCode, string invalidReason)
        {
            #region 创建证件信息结果

            // Builds the Status envelope that carries the DAL's outcome back to the client; no
            // data rows are returned for this operation.
            string statusCode = "0000";
            string errMsg = "";
            Status result = new Status();

            #endregion

            #region 手工派单作废

            // The voiding of the dispatched order, and its reason, is done entirely by
            // EventManageOper_GH.InvalidTouchPass. This wrapper only relays the statusCode and
            // errMsg that call reports.
            EventManageOper_GH oper = new EventManageOper_GH();
            oper.InvalidTouchPass(EventCode, invalidReason, out statusCode, out errMsg);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 恢复激活激活
        /// </summary>
        /// <param name="EventCode"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status EventRecovery(string EventCode)
        {
            #region 创建证件信息结果

            // Same envelope shape as InvalidTouchPass: only a status code and message come back,
            // with no data rows.
            string statusCode = "0000";
            string errMsg = "";
            Status result = new Status();

            #endregion

            #region 恢复激活激活

            // Recovery of the event is done entirely in EventManageOper_GH.EventRecovery, keyed by
            // EventCode alone; the returned Status mirrors exactly what that call reported.
            EventManageOper_GH oper = new EventManageOper_GH();
            oper.EventRecovery(EventCode, out statusCode, out errMsg);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 获取派单总览（巡检上报事件包含告警事件）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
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
        /// <param name="sameStation"></param>
        /// <returns></returns>
        public Results<EventItemNew> GetPTEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string userName, string ptEventState)
        {
            #region 创建基本结果

            // Paged overview of dispatched patrol events. Paging text is parsed here and
            // everything else, including the sort and filter strings, is forwarded untouched to
            // the DAL.
            Results<EventItemNew> result = new Results<EventItemNew>();
            string statusCode = "", errMsg = "";
            int realTotalRecordNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            // int.TryParse leaves 0 on empty, null or non-numeric text. For example, pageSize
            // "abc" gives iPageSize 0, and that 0 is passed on to the DAL as is.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            #endregion

            #region 获取通讯事件信息

            EventManageOper_GH IEMDAO = new EventManageOper_GH();
            // The DAL receives the filters in this exact positional order, ending with sysType,
            // userName and ptEventState. It returns the full match count through
            // realTotalRecordNum, separately from the page of items.
            List<EventItemNew> items = IEMDAO.GetPTEventOverviewWithPaging(iPageSize, iPageIndex, sortFields, direction, userID, station,
                businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, userName, ptEventState, out realTotalRecordNum, out statusCode, out errMsg);

            #endregion

            #region 返回数据
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = items;
            // Paging metadata is filled only for a real paged request. For example, pageSize "20",
            // pageIndex "2" and sortFields "id" set currentPageIndex 2 and the total. pageIndex
            // "0", or blank sortFields, leaves both fields at their defaults even though items are
            // still returned.
            if (iPageSize > 0 && iPageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = iPageIndex;
                result.totalRcdNum = realTotalRecordNum;
            }
            #endregion

            return result;
        }
        /// <summary>
        /// 获取派单总览（巡检上报事件）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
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
        /// <param name="sameStation"></param>
        /// <returns></returns>
        public Results<ConstItem> GetSGEventOverviewWithPaging(string station, string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string projectState, string userName)
        {
            #region 创建基本结果

            // Paged overview of construction events. It follows the same flow as the patrol
            // overview, but returns ConstItem rows and takes station as the first argument.
            Results<ConstItem> result = new Results<ConstItem>();
            string statusCode = "", errMsg = "";
            int realTotalRecordNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            // A failed parse yields 0 for size or index, and that 0 is still sent to the DAL.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            #endregion

            #region 获取通讯事件信息

            EventManageOper_GH IEMDAO = new EventManageOper_GH();
            // station leads this DAL call, while projectState sits between sysType and userName.
            // Reordering parameters here must match the DAL signature exactly, because all of them
            // are strings and a swap would still compile.
            List<ConstItem> items = IEMDAO.GetSGEventOverviewWithPaging(station, iPageSize, iPageIndex, sortFields, direction, userID, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, projectState, userName, out realTotalRecordNum, out statusCode, out errMsg);

            #endregion

            #region 返回数据
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = items;
            // The same rule as the patrol overview applies: positive size and index plus non-blank
            // sortFields are required before currentPageIndex and totalRcdNum are copied into the
            // result.
            if (iPageSize > 0 && iPageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = iPageIndex;
                result.totalRcdNum = realTotalRecordNum;
            }
            #endregion

            return result;
        }
        public Results<string> GetStationUserName(string station)
        {
            #region 创建证件信息结果

            string statusCode = "0000";
            string errMsg = "";
            // Returns the user names for one station as a list of strings in getMe.
            Results<string> result = new Results<string>();

            #endregion

            #region 获取验证信息

            // The lookup by station is done in EventManageOper_GH.GetStationUserName; the status
            // and message it reports are copied into say unchanged.
            EventManageOper_GH oper = new EventManageOper_GH();
            result.getMe = oper.GetStationUserName(station, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 查询施工反馈表（通讯建设项目或广电施工项目【村村通】）
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="eventCode"></param>
        /// <param name="projectNo"></param>
        /// <param name="type"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<string> GetSGEventFeedbackTableList(string bizName, string eventCode, string projectNo, string type, string dateFrom, string dateTo)
        {
            #region 创建证件信息结果

            // Lists construction feedback table entries as strings, filtered by business name,
            // event code, project number, type and date range.
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";

            #endregion

            #region 取结果

            EventManageOper_GH oper = new EventManageOper_GH();
            // Positional mapping matters here. An empty string fills the DAL's second argument,
            // projectNo goes third and eventCode fourth, which differs from this method's own
            // parameter order.
            result.getMe = oper.GetSGFeedbackTableList(bizName, "", projectNo, eventCode, type, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

            #endregion
        }
        /// <summary>
        /// Fetches the construction information for one event code as exportJsonData rows, wrapped
        /// with the DAL's status and message.
        /// </summary>
        public Results<exportJsonData> GetSGInfo(string eventCode)
        {
            Results<exportJsonData> results = new Results<exportJsonData>();
            string statusCode = String.Empty;
            string errMsg = String.Empty;
            EventManageOper_GH oper = new EventManageOper_GH();
            results.getMe = oper.GetSGInfoList(eventCode, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
            
      }
        /// <summary>
        /// Reads one event's record from the table named by tableName. The table name is passed
        /// straight to the DAL, so the caller chooses which table is read.
        /// </summary>
        public Results<enentTableInfo> GetEventInfo(string tableName, string eventCode)
        {
            #region 创建证件信息结果

            string statusCode = "";
            string errMsg = "";
            Results<enentTableInfo> result = new Results<enentTableInfo>();
            #endregion
            #region 获取验证信息

            EventManageOper_GH oper = new EventManageOper_GH();
            // Both tableName and eventCode go through unchanged; any validation of the table name
            // happens inside GetEventInfo, if at all.
            result.getMe = oper.GetEventInfo(tableName,eventCode, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// To-do box of the current user for one case category. It parses paging text, queries the
        /// DAL and always reports paging metadata.
        /// </summary>
        public Results<CaseItemNew> GetGHEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav)
        {
            #region 创建基本结果

            Results<CaseItemNew> result = new Results<CaseItemNew>();
            string statusCode = "0000", errMsg = "";
            int realTotalRecordNum = 0;
            int parsedPageSize = 0;
            int parsedPageIndex = 0;
            // pageIndex is parsed before pageSize; the order does not matter, since each parse
            // writes only its own variable and failures give 0.
            int.TryParse(pageIndex, out parsedPageIndex);
            int.TryParse(pageSize, out parsedPageSize);

            #endregion

            EventManageOper_GH IEMDAO = new EventManageOper_GH();

            // userID leads and isReaded/isFav close the filter list. The DAL reports the total
            // matching row count through realTotalRecordNum for the pager.
            result.getMe = IEMDAO.GetGHCurrentUserDoingBox(userID, parsedPageSize, parsedPageIndex, sortFields, direction, sysType, businessType, operType, eventState, flowName, flowNodeName,
                                                    eventInfo, dateFrom, dateTo, isReaded, isFav, out realTotalRecordNum, out statusCode, out errMsg);

            // Unlike the event overviews, paging metadata is copied unconditionally. A pageIndex
            // of "" therefore comes back as currentPageIndex 0 together with whatever total the
            // DAL reported.
            result.totalRcdNum = realTotalRecordNum;
            result.currentPageIndex = parsedPageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

        }
        /// <summary>
        /// 通讯类案件总览
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="state"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Results<CaseItemTyqAndFm> GetPTCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string state, string userId)
        {
            #region 创建基本结果

            // Paged case overview for the communication category. It includes caseState and state
            // filters and takes the user id last.
            Results<CaseItemTyqAndFm> result = new Results<CaseItemTyqAndFm>();
            string statusCode = "0000", errMsg = "";
            int realTotalRecordNum = 0;
            int parsedPageSize = 0;
            int parsedPageIndex = 0;
            // Unparsable paging text becomes 0 before it reaches the DAL.
            int.TryParse(pageIndex, out parsedPageIndex);
            int.TryParse(pageSize, out parsedPageSize);

            #endregion

            EventManageOper_GH IEMDAO = new EventManageOper_GH();

            // The argument order mirrors this method's signature exactly, from pageSize through
            // userId, followed by the three out values.
            result.getMe = IEMDAO.GetPTCaseOverviewBoxWithPaging(parsedPageSize, parsedPageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,
                                                                dateTo, flowName, flowNodeName, caseState, state, userId, out realTotalRecordNum, out statusCode, out errMsg);

            // Paging metadata is always copied here, whether or not the request was actually
            // paged.
            result.totalRcdNum = realTotalRecordNum;
            result.currentPageIndex = parsedPageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;

            return result;
        }
        public Results<CaseItemTyqKt> GetTyqKtEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav)
        {
            #region 创建基本结果

            // To-do box returning CaseItemTyqKt rows. It has the same parameters and flow as
            // GetGHEventDoingBox but calls a different DAL query.
            Results<CaseItemTyqKt> result = new Results<CaseItemTyqKt>();
            string statusCode = "0000", errMsg = "";
            int realTotalRecordNum = 0;
            int parsedPageSize = 0;
            int parsedPageIndex = 0;
            int.TryParse(pageIndex, out parsedPageIndex);
            int.TryParse(pageSize, out parsedPageSize);

            #endregion

            EventManageOper_GH IEMDAO = new EventManageOper_GH();

            // Only the DAL method and the row type differ from the other doing-box wrappers; the
            // filter order is identical.
            result.getMe = IEMDAO.GetTyqKtCurrentUserDoingBox(userID, parsedPageSize, parsedPageIndex, sortFields, direction, sysType, businessType, operType, eventState, flowName, flowNodeName,
                                                    eventInfo, dateFrom, dateTo, isReaded, isFav, out realTotalRecordNum, out statusCode, out errMsg);

            // Total count and page index are always copied, and a failed parse shows up as 0.
            result.totalRcdNum = realTotalRecordNum;
            result.currentPageIndex = parsedPageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

        }
        public Results<CaseItemTyqZg> GetTyqZgEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav)
        {
            #region 创建基本结果

            // To-do box returning CaseItemTyqZg rows, again sharing the parameter list and flow of
            // the other doing-box wrappers.
            Results<CaseItemTyqZg> result = new Results<CaseItemTyqZg>();
            string statusCode = "0000", errMsg = "";
            int realTotalRecordNum = 0;
            int parsedPageSize = 0;
            int parsedPageIndex = 0;
            int.TryParse(pageIndex, out parsedPageIndex);
            int.TryParse(pageSize, out parsedPageSize);

            #endregion

            EventManageOper_GH IEMDAO = new EventManageOper_GH();

            // This is the GetTyqZgCurrentUserDoingBox query, with user id first and the read and
            // favourite flags last.
            result.getMe = IEMDAO.GetTyqZgCurrentUserDoingBox(userID, parsedPageSize, parsedPageIndex, sortFields, direction, sysType, businessType, operType, eventState, flowName, flowNodeName,
                                                    eventInfo, dateFrom, dateTo, isReaded, isFav, out realTotalRecordNum, out statusCode, out errMsg);

            // Paging metadata is copied unconditionally, as in the sibling doing-box methods.
            result.totalRcdNum = realTotalRecordNum;
            result.currentPageIndex = parsedPageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

        }
        /// <summary>
        /// 获取手工派单
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="projectName"></param>
        /// <param name="fuzzyMatch"></param>
        /// <returns></returns>
        public Results<TouchPassEventItem> GetTouchPassTaskList(string userName, string projectName, string fuzzyMatch)
        {
            #region 执行

            // Manual dispatch task list, filtered by user name and project name, with optional
            // fuzzy matching.
            EventManageOper_GH oper = new EventManageOper_GH();
            string statusCode, errMsg;
            // Only the exact string "1" turns fuzzy matching on. "0", " 1", an empty string and
            // null all give false, and "1".Equals never throws on null.
            bool toblur = "1".Equals(fuzzyMatch);
            // The trailing false is fixed for every call from this endpoint, so clients cannot
            // change that DAL option.
            List<TouchPassEventItem> items = oper.GetTouchPassTaskList(userName, projectName, toblur, out statusCode, out errMsg,false);

            #endregion

            #region 构造返回结果

            // The nested say = { ... } form assigns statusCode and errMsg on the existing say
            // object rather than creating a new one, so say must already be non-null after
            // construction, as the other methods here also assume.
            Results<TouchPassEventItem> result = new Results<TouchPassEventItem>
            {
                say =
                {
                    statusCode = statusCode,
                    errMsg = errMsg
                },
                getMe = items,
            };

            #endregion

            return result;
        }

        /// <summary>
        /// 获取手工派单
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="projectName"></param>
        /// <param name="fuzzyMatch"></param>
        /// <returns></returns>
        public Results<TouchPassEventItem> GetTouchPassValveTaskList(string userName, string projectName, string fuzzyMatch)
        {
            #region 执行

            // Same flow as GetTouchPassTaskList, but for the valve task list.
            EventManageOper_GH oper = new EventManageOper_GH();
            string statusCode, errMsg;
            // Fuzzy matching is enabled only by the exact text "1"; any other value, including
            // null, means exact matching in the DAL.
            bool toblur = "1".Equals(fuzzyMatch);
            // The final false argument is hard-coded here, as in the other touch-pass list
            // wrappers.
            List<TouchPassEventItem> items = oper.GetTouchPassValveTaskList(userName, projectName, toblur, out statusCode, out errMsg,false);

            #endregion

            #region 构造返回结果

            // The object initializer fills say in place and attaches the item list; no paging
            // fields are set, because this list is not paged.
            Results<TouchPassEventItem> result = new Results<TouchPassEventItem>
            {
                say =
                {
                    statusCode = statusCode,
                    errMsg = errMsg
                },
                getMe = items,
            };

            #endregion

            return result;
        }
        /// <summary>
        /// 获取手工派单
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="projectName"></param>
        /// <param name="fuzzyMatch"></param>
        /// <returns></returns>
        public Results<TouchPassEventItem> GetTouchPassTYQTaskList(string userName, string projectName, string fuzzyMatch)
        {
            #region 执行

            // Same flow as GetTouchPassTaskList, but for the TYQ task list.
            EventManageOper_GH oper = new EventManageOper_GH();
            string statusCode, errMsg;
            bool toblur = "1".Equals(fuzzyMatch);
            // toblur is true only for "1", and the trailing false is fixed by this endpoint.
            List<TouchPassEventItem> items = oper.GetTouchPassTYQTaskList(userName, projectName, toblur, out statusCode, out errMsg,false);

            #endregion

            #region 构造返回结果

            // The result carries just the status, the message and the unpaged item list.
            Results<TouchPassEventItem> result = new Results<TouchPassEventItem>
            {
                say =
                {
                    statusCode = statusCode,
                    errMsg = errMsg
                },
                getMe = items,
            };

            #endregion

            return result;
        }

        /// <summary>
        /// 获取手工派单工作流信息
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventCode"></param>
        /// <param name="flowName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Results<TouchPassEventFlowInfo> GetTouchPassEventFlowInfo(string eventName, string eventCode, string flowName, int userId)
        {
            #region 执行

            // Retrieves workflow information for one manual dispatch event. userId arrives as an
            // int, so no parsing happens in this method.
            EventManageOper_GH oper = new EventManageOper_GH();
            string statusCode, errMsg;
            // The event is identified by eventName, eventCode and flowName together. The DAL
            // returns the matching flow records as a list.
            List<TouchPassEventFlowInfo> items = oper.GetTouchPassEventFlowInfo(eventName, eventCode, flowName, userId, out statusCode, out errMsg);

            #endregion

            #region 构造返回结果

            // The nested initializer writes the status and message into the existing say object
            // and sets getMe to the DAL list.
            Results<TouchPassEventFlowInfo> result = new Results<TouchPassEventFlowInfo>
            {
                say =
                        {
                            statusCode = statusCode,
                            errMsg = errMsg
                        },
                getMe = items,
            };

            #endregion

            return result;
        }

        /// <summary>
        /// 手工派单时状态同步
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public Lawer.Status SyncTouchPassCheckState(string eventCode, int checkType)
        {
            #region 执行

            // Synchronises the check state of a manual dispatch event. checkType is forwarded as
            // given, and its meaning is defined in the DAL.
            EventManageOper_GH oper = new EventManageOper_GH();
            string statusCode, errMsg;
            // The DAL performs the update and reports only through its out parameters, so no data
            // comes back from this call.
            oper.SyncTouchPassCheckState(eventCode, checkType, out statusCode, out errMsg);

            #endregion

            #region 构造返回结果
            // The Status is built after the call so that it carries the DAL's final statusCode and
            // errMsg.
            Status result = new Status
            {
                statusCode = statusCode,
                errMsg = errMsg
            };
            #endregion

            return result;
        }

        /// <summary>
        /// 手工派单完工反馈
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="type"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public Results<bool> UpdateTouchPassFeedbackState(string eventCode, string type, string state)
        {
            #region 执行

            // Completion feedback for a manual dispatch: type and state are written for eventCode
            // by the DAL, which also reports whether the update succeeded.
            EventManageOper_GH oper = new EventManageOper_GH();
            string statusCode, errMsg;
            // flag is the DAL's boolean outcome, kept separately from the status code and message.
            bool flag = oper.UpdateTouchPassFeedbackState(eventCode, type, state, out statusCode, out errMsg);
            #endregion

            #region 构造返回结果
            Results<bool> result = new Results<bool>();
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            // The single boolean is wrapped in a one-element list, because Results carries its
            // data only through getMe. Clients read getMe[0].
            result.getMe = new List<bool>() { flag };
            #endregion

            return result;
        }


        /// <summary>
        /// 手工派单取施工修复项
        /// </summary>
        /// <param name="gisCode"></param>
        /// <returns></returns>
        public Results<CityServer.DorleLix.Model.CorrectiveItem> GetTYQDeviceCorrectiveItems(string gisCode, int userId)
        {
            #region 执行

            // Returns the corrective repair items for the device identified by gisCode, in the
            // context of userId.
            Results<CityServer.DorleLix.Model.CorrectiveItem> rslt = new Results<CityServer.DorleLix.Model.CorrectiveItem>();
            string statusCode, errMsg;
            EventManageOper_GH oper = new EventManageOper_GH();
            // Both the lookup and the user-specific filtering happen in
            // GetTYQDeviceCorrectiveItems; this method only relays the list and its status.
            rslt.getMe = oper.GetTYQDeviceCorrectiveItems(gisCode, userId, out statusCode, out errMsg);

            rslt.say.statusCode = statusCode;
            rslt.say.errMsg = errMsg;
            return rslt;
            #endregion
        }
        /// <summary>
        /// 取得案件编号
        /// </summary>
        /// <param name="EventCode"></param>
        /// <returns></returns>
        public Results<string> GetCaseNO(string EventCode)
        {
            #region 创建证件信息结果

            // Returns the case number or numbers linked to one event code, as strings in getMe.
            string statusCode = "0000";
            string errMsg = "";
            Results<string> result = new Results<string>();

            #endregion

            #region 取得案件编号

            EventManageOper_GH oper = new EventManageOper_GH();
            // Resolution of EventCode to a case number happens in the DAL; an unknown code yields
            // whatever list and status the DAL reports.
            result.getMe = oper.GetCaseNO(EventCode, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 任务清单
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="myUser"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="regName"></param>
        /// <param name="filter"></param>
        /// <param name="cycleName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="description"></param>
        /// <param name="creator"></param>
        /// <param name="patroler"></param>
        /// <param name="checkState"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="Team"></param>
        /// <param name="PatrolType"></param>
        /// <param name="Patrolstate"></param>
        /// <returns></returns>
        public ResultsEx<TaskInfoNew> FetchTasklist(int pageIndex, int pageSize, string sortFields, string direction, string myUser,
            string type, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string station, string description,
            string creator, string patroler, string checkState, string sqlWhere, string Team,
            string PatrolType, string Patrolstate, string sysType = "", string isSend = "")
        {
            #region 创建任务清单结果

            // Task list with typed paging. pageIndex is already an int and is echoed into
            // currentPageIndex before the query runs, so it is reported even if the DAL fails.
            ResultsEx<TaskInfoNew> result = new ResultsEx<TaskInfoNew>() { currentPageIndex = pageIndex };
            int realTotalNum = 0;
            string statusCode = "0000";
            string errMsg = "";

            #endregion

            #region 计算任务清单
            EventManageOper_GH oper = new EventManageOper_GH();
            // sysType and isSend default to empty strings when the caller omits them. sqlWhere and
            // the other filters are passed through to FetchTasklist without any processing here.
            result.getMe = oper.FetchTasklist(pageIndex, pageSize, sortFields, direction, myUser, type, name, regName, filter, cycleName, dateFrom, dateTo,
                station, description, creator, patroler, checkState, sqlWhere, Team, PatrolType, Patrolstate, sysType, isSend,
                out realTotalNum, out statusCode, out errMsg);

            // totalRcdNum is the DAL's full match count, not the number of rows on this page.
            result.totalRcdNum = realTotalNum;

            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 巡检考核
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public Status TaskExamination(List<string> models)
        {
            #region 创建证件信息结果

            // Applies the patrol assessment to a list of model strings and returns only a status.
            string statusCode = "0000";
            string errMsg = "";
            Status result = new Status();

            #endregion
            #region 任务清单
            EventManageOper_GH oper = new EventManageOper_GH();
            // The whole list goes to the DAL in one call, so any batching, parsing of each string
            // and partial-failure handling are decided there.
            oper.TaskExamination(models, out statusCode, out errMsg);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 维护任务修改截至时间
        /// </summary>
        /// <returns></returns>
        public Status UpdateTaskState()
        {
            #region 创建证件信息结果

            // Maintenance routine with no input. The DAL alone decides which tasks have their
            // deadline and state updated.
            string statusCode = "0000";
            string errMsg = "";
            Status result = new Status();

            #endregion
            #region 修改状态
            EventManageOper_GH oper = new EventManageOper_GH();
            // Only the outcome of UpdateTaskState comes back, through statusCode and errMsg; no
            // count of changed rows is reported.
            oper.UpdateTaskState(out statusCode, out errMsg);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }

        /// <summary>
        /// 获取定时计划维护的计划
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="deviceID"></param>
        /// <param name="feedBackState"></param>
        /// <param name="notStartTime"></param>
        /// <returns></returns>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id = "", string typeValve = "", string taskCheckState = "")
        {
            #region 创建基本结果

            // Paged list of scheduled equipment maintenance tasks with many optional filters. The
            // trailing id, typeValve and taskCheckState default to empty strings.
            Results<ScheduleTask> result = new Results<ScheduleTask>();

            string statusCode = "", errMsg = "";
            int realTotalRecordNum = 0;
            int parsedPageIndex = 0;
            int parsedPageSize = 0;
            // A failed parse of pageIndex or pageSize yields 0, which the DAL receives unchanged.
            int.TryParse(pageIndex, out parsedPageIndex);
            int.TryParse(pageSize, out parsedPageSize);
            EventManageOper_GH oper = new EventManageOper_GH();
            // The call goes to GetEquipScheduleTasks, with notStartTime as an int and the three
            // optional filters appended after feedBackState.
            result.getMe = oper.GetEquipScheduleTasks(userID, planType, cureMan, taskInfo, parsedPageSize, parsedPageIndex, sortFields, direction, bizName, dateFrom, dateTo, endDateFrom,
                endDateTo, checkState, station, area, gisCode, deviceID, feedBackState, notStartTime, id, typeValve, taskCheckState, out realTotalRecordNum, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            // The parsed page index and the DAL's total are always reported, even for an unpaged
            // request.
            result.currentPageIndex = parsedPageIndex;
            result.totalRcdNum = realTotalRecordNum;

            #endregion

            #region 返回结果

            return result;

            #endregion
        }
        /// <summary>
        /// 巡检考核
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status TaskYHExamination(TaskCheckInfo data)
        {
            #region 创建证件信息结果

            // Assessment of a maintenance task, driven by a TaskCheckInfo body.
            string statusCode = "0000";
            string errMsg = "";
            Status result = new Status();

            #endregion
            #region 任务清单
            EventManageOper_GH oper = new EventManageOper_GH();
            // Only TaskCode and bizName are read from data. A null body throws
            // NullReferenceException here, before the DAL is called.
            oper.TaskYHExamination(data.TaskCode, data.bizName, out statusCode, out errMsg);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }

        /// <summary>
        /// 维护任务修改截至时间
        /// </summary>
        /// <returns></returns>
        public Status UpdateYHTaskState()
        {
            #region 创建证件信息结果

            // Maintenance-task counterpart of UpdateTaskState. It takes no input and relies on the
            // DAL to pick which tasks to update.
            string statusCode = "0000";
            string errMsg = "";
            Status result = new Status();

            #endregion
            #region 修改状态
            EventManageOper_GH oper = new EventManageOper_GH();
            // UpdateYHTaskState reports only a status and message; nothing else is returned to the
            // caller.
            oper.UpdateYHTaskState(out statusCode, out errMsg);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 生成抢修流程预案
        /// </summary>
        /// <param name="FlowName"></param>
        /// <param name="ActiveName"></param>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public Status AddEmergencyCase(string FlowName, string ActiveName, string CaseNo, string userName)
        {
            #region 创建证件信息结果

            // Creates an emergency repair plan entry for a case, given a flow name, an activity
            // name, a case number and the acting user name.
            string statusCode = "0000";
            string errMsg = "";
            Status result = new Status();

            #endregion

            #region 逻辑

            EventManageOper_GH oper = new EventManageOper_GH();
            // This DAL method takes errMsg before statusCode, the reverse of most calls in this
            // class. Keep that order when editing, since both are strings and a swap still
            // compiles.
            oper.AddEmergencyCase(FlowName, ActiveName, CaseNo, userName, out errMsg, out statusCode);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 案卷总览
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Results<CaseItem> GetCaseOverviewBoxYAWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
           string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            #region 创建基本结果

            // Paged case overview for the YA variant, with the same paging handling as the other
            // case overviews.
            Results<CaseItem> result = new Results<CaseItem>();
            string statusCode = "0000", errMsg = "";
            int realTotalRecordNum = 0;
            int parsedPageSize = 0;
            int parsedPageIndex = 0;
            // Paging text is parsed leniently, and non-numeric input becomes 0.
            int.TryParse(pageIndex, out parsedPageIndex);
            int.TryParse(pageSize, out parsedPageSize);

            #endregion

            EventManageOper_GH IEMDAO = new EventManageOper_GH();

            // The filters go positionally to GetCaseOverviewBoxYAWithPaging, ending with caseState
            // and userId before the out values.
            result.getMe = IEMDAO.GetCaseOverviewBoxYAWithPaging(parsedPageSize, parsedPageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,
                                                                dateTo, flowName, flowNodeName, caseState, userId, out realTotalRecordNum, out statusCode, out errMsg);

            // Paging metadata is always copied from the parsed index and the DAL's total.
            result.totalRcdNum = realTotalRecordNum;
            result.currentPageIndex = parsedPageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;

            return result;
        }

        public Results<string> GetCaseNewPlan(string CaseNo)
        {
            #region 创建证件信息结果

            // Looks up the rectification plan for a case number and returns it as strings in
            // getMe.
            string statusCode = "0000";
            string errMsg = "";
            Results<string> result = new Results<string>();

            #endregion

            #region 查找安全隐患整改预案

            EventManageOper_GH oper = new EventManageOper_GH();
            // As with AddEmergencyCase, the DAL expects errMsg before statusCode.
            result.getMe = oper.GetCaseNewPlan(CaseNo, out errMsg, out statusCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 根据任务时间获取任务模板
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Results<BizTaskModel> GetBizTask(string time)
        {
            #region 创建证件信息结果

            // Returns the task templates that apply for a given time. time stays a string and is
            // interpreted by the DAL.
            string statusCode = "0000";
            string errMsg = "";
            Results<BizTaskModel> result = new Results<BizTaskModel>();

            #endregion

            #region 获取任务模板

            EventManageOper_GH oper = new EventManageOper_GH();
            // Another DAL call with errMsg first and statusCode second.
            result.getMe = oper.GetBizTask(time, out errMsg, out statusCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 发送待办信息
        /// </summary>
        /// <param name="flowIDs"></param>
        /// <returns></returns>
        public Status SendMailByDoingTable(string flowIDs)
        {
            #region 创建证件信息结果

            // Sends to-do notifications for the given flow ids through MessageOper rather than
            // EventManageOper_GH.
            string statusCode = "0000";
            string errMsg = "";
            Status result = new Status();

            #endregion

            #region 发送待办信息

            // flowIDs is handed over as a single string, with no splitting or validation in this
            // method.
            MessageOper oper = new MessageOper();
            // SendMailByDoingTable also takes errMsg before statusCode.
            oper.SendMailByDoingTable(flowIDs, out errMsg, out statusCode);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// 巡检老数据轨迹点数据插入到新的关键点表
        /// </summary>
        /// <returns></returns>
        public string PatrolPoint2KeyPoint()
        {
            // Migrates old patrol track points into the key point table through a static DAL call.
            // Its text result is returned directly, without a Status envelope.
            return PatrolDataOper.PatrolPoint2KeyPoint();
        }
        /// <summary>
        /// 老案件数据插入新表
        /// </summary>
        /// <returns></returns>
        public string OldEvent2NewEvent()
        {
            return "";
        }
        /// <summary>
        /// 删除案件数据里不符合格式的数据
        /// </summary>
        /// <returns></returns>
        public string DelErrEvent()
        {
            // Removes badly formatted case records through a static DAL call and returns whatever
            // text that call produces.
            return PatrolDataOper.DelErrEvent();
        }
        /// <summary>
        /// 获取人员信息
        /// </summary>
        /// <returns></returns>
        public Results<TouchpassEventPel> GetPersonnelInfo()
        {

            #region 创建证件信息结果

            // Returns personnel information rows for manual dispatch, with no filters.
            string statusCode = "0000";
            string errMsg = "";
            Results<TouchpassEventPel> result = new Results<TouchpassEventPel>();

            #endregion

            #region 获取人员信息

            EventManageOper_GH oper = new EventManageOper_GH();
            // GetPersonnelInfo takes no arguments, so the set of people returned is fixed by the
            // DAL.
            result.getMe = oper.GetPersonnelInfo(out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            #endregion

            #region 返回最终数据结构
            return result;
            #endregion
        }
        /// <summary>
        /// GIS案卷总览
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Results<CaseGISItem> GetCaseOverGISviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
           string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            #region 创建基本结果

            // GIS variant of the case overview. It adds a report date range to the usual filters.
            Results<CaseGISItem> result = new Results<CaseGISItem>();
            string statusCode = "0000", errMsg = "";
            int realTotalRecordNum = 0;
            int parsedPageSize = 0;
            int parsedPageIndex = 0;
            // A failed parse gives 0 for the page index or page size.
            int.TryParse(pageIndex, out parsedPageIndex);
            int.TryParse(pageSize, out parsedPageSize);

            #endregion

            EventManageOper_GH IEMDAO = new EventManageOper_GH();

            // reporDateFrom and reporDateTo sit after userId in this DAL call, although they
            // follow dateTo in this method's signature. The string arguments must line up
            // positionally or the filters will be silently mixed up.
            result.getMe = IEMDAO.GetCaseOverGISviewBoxWithPaging(parsedPageSize, parsedPageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,
                                                                   dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, out realTotalRecordNum, out statusCode, out errMsg);

            // The total and the page index are always reported.
            result.totalRcdNum = realTotalRecordNum;
            result.currentPageIndex = parsedPageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;

            return result;
        }
        /// <summary>
        /// 审批多个计划
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<string> PlanMaintainBatchAgree(List<PlanMaintainModel> data)
        {
            #region 创建证件信息结果

            // Approves several maintenance plans at once.
            string statusCode = "0000";
            string errMsg = "";
            Results<string> result = new Results<string>();
            #endregion
            #region 审批通过

            EventManageOper_GH oper = new EventManageOper_GH();
            // The whole list goes to the DAL in one call, and the strings it returns are passed
            // back in getMe for the client to inspect.
            result.getMe = oper.PlanMaintainBatchAgree(data, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            #endregion
            #region 返回最终数据结构
            return result;
            #endregion
        }

        /// <summary>
        /// 获取广电案件总览
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType">案件类型</param>
        /// <param name="eventState"></param>
        /// <param name="eventName">案件名称</param>
        /// <param name="eventInfo">EventCode</param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public Results<EventItemGH> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            #region 创建基本结果

            // Paged broadcast case overview. It mirrors GetPTEventOverviewWithPaging, with area
            // and timeType filters.
            Results<EventItemGH> result = new Results<EventItemGH>();
            string statusCode = "", errMsg = "";
            int realTotalRecordNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            // Non-numeric paging text becomes 0 and is still forwarded.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            #endregion

            #region 获取通讯事件信息

            EventManageOper_GH IEMDAO = new EventManageOper_GH();
            // sysType and timeType close the filter list before the out values; realTotalRecordNum
            // receives the full match count.
            List<EventItemGH> items = IEMDAO.GetEventBoxWithPaging(iPageSize, iPageIndex, sortFields, direction, userID, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType, out realTotalRecordNum, out statusCode, out errMsg);

            #endregion

            #region 返回数据
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = items;
            // Paging metadata is set only when size and index are positive and sortFields is
            // non-blank. For example, pageSize "10", pageIndex "1" and sortFields "" return items
            // without currentPageIndex or a total.
            if (iPageSize > 0 && iPageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = iPageIndex;
                result.totalRcdNum = realTotalRecordNum;
            }
            #endregion

            return result;
        }

        /// <summary>
        /// 导出广电案件总览
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType">案件类型</param>
        /// <param name="eventState"></param>
        /// <param name="eventName">案件名称</param>
        /// <param name="eventInfo">EventCode</param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public Results<string> ExportEventBoxInfo(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, string exportPageIndex, string exportPageSize)
        {
            #region 创建基本结果

            // Export of the broadcast case overview; the DAL produces the export and returns its
            // location as a string.
            Results<string> result = new Results<string>();
            string statusCode = "", errMsg = "";

            int iReportPageSize = 0;
            int iReportPageIndex = 0;

            // exportPageSize and exportPageIndex define the exported slice. Unparsable text
            // becomes 0 and is passed on unchanged.
            int.TryParse(exportPageSize, out iReportPageSize);
            int.TryParse(exportPageIndex, out iReportPageIndex);

            #endregion

            #region 获取通讯事件信息

            EventManageOper_GH IEMDAO = new EventManageOper_GH();
            // The same filters as GetEventBoxWithPaging are used, but the DAL returns one url
            // string and no row count.
            string url = IEMDAO.ExportEventBoxInfo(iReportPageSize, iReportPageIndex, sortFields, direction, userID, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType, out statusCode, out errMsg);

            #endregion

            #region 返回数据
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            // The export location is appended to getMe, so clients read it as the single element
            // of the list.
            result.getMe.Add(url);

            #endregion

            return result;
        }

        /// <summary>
        /// 批量修改事件是否已删除（广电）
        /// </summary>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="isDelete"></param>
        /// <returns></returns>
        public Status UpdateEventWhetherDelete(string eventMainTable, string eventCode, string isDelete)
        {
            // Sets the is-deleted flag on several events at once. It pairs table names with event
            // codes by position in two comma-separated lists.
            Status result = new Status();
            string statusCode = "", errMsg = "";

            // Both inputs are split on commas without trimming or dropping empty entries. "A,,B"
            // gives three names, and an empty string gives one empty entry. A null argument throws
            // NullReferenceException.
            string[] arrEvent = eventMainTable.Split(new Char[] { ',' });
            string[] arrCode = eventCode.Split(new Char[] { ',' });

            // The lists must have the same length to be paired. For example, "T1,T2" with "E1,E2"
            // updates (T1,E1) and then (T2,E2), while "T1,T2" with "E1" fails.
            if (arrEvent.Length == arrCode.Length)
            {
                EventManageOper_GH oper = new EventManageOper_GH();
                for (int i = 0; i < arrEvent.Length; i++)
                {
                    // The same isDelete value is applied to every pair, and each pair is a
                    // separate DAL call.
                    oper.UpdateEventWhetherDelete(arrEvent[i], arrCode[i], isDelete, out statusCode, out errMsg);
                    // The loop stops at the first pair whose status is not "0000" or whose message
                    // is non-empty, so later pairs are skipped. Nothing here reverts the pairs
                    // already updated, and the returned status is that of the last call made.
                    if (statusCode != "0000" || errMsg != "")
                    {
                        break;
                    }
                }
            }
            else
            {
                // On a length mismatch no update is attempted at all, and the fixed code and
                // message are returned instead.
                statusCode = "4001";
                errMsg = "EX4001：事件表与编号不对应，数据存在异常，无法修改状态";
            }

            result.statusCode = statusCode;
            result.errMsg = errMsg;

            return result;
        }

        public Results<StaticArriveModel> StaticArriveByPerGH(string sttime, string endtime, string departID)
        {
            #region 巡检轨迹统计分析
            // Per-person arrival statistics for a department over a time range. PatrolDataOper
            // builds the complete Results, including its status, which is returned unchanged.
            PatrolDataOper oper = new PatrolDataOper();
            return oper.StaticArriveByPerGH(sttime, endtime, departID);
            #endregion
        }

        /// <summary>
        /// 单人出勤模型统计
        /// </summary>
        /// <param name="sttime"></param>
        /// <param name="endtime"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public Results<OneArriveModel> OneArrive(string sttime, string endtime, string userid)
        {
            #region 巡检轨迹统计分析
            // Attendance statistics for one user; the Results built by PatrolDataOper.OneArrive is
            // passed through without modification.
            PatrolDataOper oper = new PatrolDataOper();
            return oper.OneArrive(sttime, endtime, userid);
            #endregion
        }

        public Results<string> ExportToXlsArriveGH(string sttime, string endtime, string departID)
        {
            #region 巡检轨迹统计分析
            // Spreadsheet export of the department arrival statistics. The DAL's Results, holding
            // the export text and status, is returned as is.
            PatrolDataOper oper = new PatrolDataOper();
            return oper.ExportToXlsArriveGH(sttime, endtime, departID);
            #endregion
        }
        public Status UpdateTable(string name, string tableName)
        {
            // Runs a table update keyed by name and reports a summary message in info, alongside
            // the status.
            Status result = new Status();
            string statusCode = "", errMsg = "";

            EventManageOper_GH oper = new EventManageOper_GH();
            // UpdateTable takes errMsg before statusCode. Its return value is appended to the
            // fixed prefix to form the summary text in info.
            result.info = "本次操作共更新 " + oper.UpdateTable(name, tableName, out errMsg, out statusCode);

            result.statusCode = statusCode;
            result.errMsg = errMsg;

            return result;
        }

        public Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string pageType, string taskField)
        {

            #region 创建基本结果

            // Export of the scheduled maintenance tasks. It mirrors the schedule query but goes
            // through MaintenanceOper and returns export output as strings.
            Results<string> result = new Results<string>();

            string statusCode = "", errMsg = "";
            int realTotalRecordNum = 0;
            int parsedPageIndex = 0;
            int parsedPageSize = 0;
            int.TryParse(pageIndex, out parsedPageIndex);
            // Failed parses give 0 for size or index, and that 0 is passed on.
            int.TryParse(pageSize, out parsedPageSize);
            MaintenanceOper oper = new MaintenanceOper();

            // pageType and taskField go last before the out values. GetEquipScheduleTasksExportUrl
            // returns the export output as the list stored in getMe.
            result.getMe = oper.GetEquipScheduleTasksExportUrl(userID, planType, cureMan, taskInfo, parsedPageSize, parsedPageIndex, sortFields, direction, bizName, dateFrom, dateTo, endDateFrom,
                endDateTo, checkState, station, area, gisCode, pageType, taskField, out realTotalRecordNum, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            // The parsed page index and the DAL's total count are always copied into the result.
            result.currentPageIndex = parsedPageIndex;
            result.totalRcdNum = realTotalRecordNum;

            #endregion

            #region 返回结果

            return result;

            #endregion
        }

        /// <summary>
        /// 从市级数据库同步设备、区域、波分矩阵、铅封，动环到地区数据库的接口。
        /// </summary>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public string SyncEquipDataForDYQ(string isAll)
        {
            // isAll is forwarded as a string to the static SyncDYQDataOper call, whose text result
            // is returned directly without any envelope.
            return DAL.SyncDYQDataOper.SyncEquipDataForDYQ(isAll);
        }
    }
}
