// The service class of 058's contract, which no file holds. Each operation hands on to the part's own
// classes where it has them (the hotline dispatch, update and station, delay replies and syncs, the R3
// hotline updates, the one-map analyses, the supervision feedback tables, the event overview, boxes and
// statistics, the done box, the event export, the transfer projects of 工单改造情况表), or to 302's case
// service where its operation takes the same values (the departments, the maintenance tasks' dispatch and
// export by post); the others answer 501, as no file holds their data layer nor names the tables they read
// and write (README).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.Lawer;
using CityServer.Maintenance.Zallato.DAL;
using TelnoDex;

namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// REST implements IREST by turning each operation's text arguments into typed calls on the
    /// part's operation classes and copying their out-parameters into the Results or Status
    /// envelope the client receives. It holds no fields, so each call builds fresh operation
    /// objects, and no state carries from one request to the next.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Builds the fault rather than throwing it, so each operation can write "throw Pending();"
        /// and the compiler treats the method as ending there whatever its return type. WCF's web
        /// layer turns the thrown WebFaultException into an HTTP 501 reply.
        /// </summary>
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>The form (key=value&amp;...) of a POST form of a GET operation.</summary>
        private static NameValueCollection Form(Stream stream)
        {
            // Reads the whole request body as UTF-8 text. Disposing the reader at the end of the
            // using block also closes the request stream, so the body can be read only once, here.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                // ParseQueryString URL-decodes each key and value. For a body
                // "pageSize=10&pageIndex=2" it yields f["pageSize"] == "10". A key absent from the
                // body reads back as null, and a key sent twice reads back as its values joined by
                // a comma.
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Maps a bool outcome to the two status codes this service uses. true gives "0000" with an
        /// empty errMsg. false gives "1000" with the caller's text, e.g. ToStatus(false, "热线派单失败")
        /// yields statusCode "1000" and errMsg "热线派单失败".
        /// </summary>
        private static Status ToStatus(bool done, string failure)
        {
            Status status = new Status();
            status.statusCode = done ? "0000" : "1000";
            status.errMsg = done ? "" : failure;
            return status;
        }

        /// <summary>
        /// Answers an empty string and does no other work.
        /// </summary>
        public string test()
        {
            return "";
        }

        /// <summary>
        /// Hands the event code straight to Report2HotlineOper and returns its string unchanged; no
        /// status envelope is built here.
        /// </summary>
        public string RePort2Hotline(string eventCode)
        {
            return Report2HotlineOper.RePort2Hotline(eventCode);
        }

        public CityServer.Lawer.Results<SuperviseInfo> DeilySuperviseInfo(string eventCode)
        {
            throw Pending();
        }

        public string getLeakReportor()
        {
            throw Pending();
        }

        /// <summary>
        /// A new CaseManageREST is built per call, and its Results is returned as is, so its codes
        /// and messages reach the client untouched.
        /// </summary>
        public CityServer.Lawer.Results<string> GetDepartList()
        {
            return new CaseManageREST().GetDepartList();
        }

        public CityServer.Lawer.Results<GISUpdateModel> gisStatistics(string dateFrom, string dateTo, string department)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<EventTypeStatModel> ReportingEventsStatistics(string depart)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<EventTypeStatModel> DealSithEventStatistics(string depart)
        {
            throw Pending();
        }

        /// <summary>
        /// pageSize and pageIndex arrive as text. int.TryParse leaves 0 in size or index when the
        /// text is null, empty or not a whole number ("abc" or "2.5" both give 0), and that 0 goes
        /// on to LeakAccountOper.
        /// </summary>
        public CityServer.Lawer.Results<LeakAccountModel> GetLeakAccountInfo(string pageSize, string pageIndex, string station, string dateFrom, string dateTo, string searchInfo, string sortFields, string direction,string reportMan)
        {
            Results<LeakAccountModel> results = new Results<LeakAccountModel>();
            int size, index, total;
            string statusCode, errMsg;
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            // LeakAccountOper fills total, statusCode and errMsg through out parameters. They are
            // copied into the envelope only after it returns, so if it throws, the exception
            // leaves this method before any field is set.
            results.getMe = LeakAccountOper.GetLeakAccountInfo(size, index, station, dateFrom, dateTo, searchInfo, sortFields, direction, reportMan, out total, out statusCode, out errMsg);
            // totalRcdNum takes the count the operation put in total. currentPageIndex echoes the
            // index parsed above, so a non-numeric pageIndex is answered as page 0.
            results.totalRcdNum = total;
            results.currentPageIndex = index;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Status AddValveOrderInfo(string eventid, List<ValveModel> items)
        {
            // Same insert as AddValveWithEvent, with the event table fixed to the valve open/close
            // application event table, so the client sends only the event id and its valves.
            return ValveOper.AddValveWithEvent("阀门启闭申请事件表", eventid, items);
        }

        public CityServer.Lawer.Results<ValveModel> GetValveOrderInfo(string eventCode)
        {
            Results<ValveModel> results = new Results<ValveModel>();
            string statusCode, errMsg;
            // ValveOper returns the items and reports its outcome through the two out strings,
            // which become the envelope's status.
            results.getMe = ValveOper.GetValveOrderInfo(eventCode, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// General form of the valve insert: the client names the event table, and the table, id
        /// and items pass to ValveOper unchanged; its Status is the reply.
        /// </summary>
        public CityServer.Lawer.Status AddValveWithEvent(string eventTable, string eventId, List<ValveModel> items)
        {
            return ValveOper.AddValveWithEvent(eventTable, eventId, items);
        }

        public void EstablishTable()
        {
            throw Pending();
        }

        public CityServer.Lawer.Status AddFollowEquipment(string item)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status AddFollowEquipmentPost(Stream requestStream)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<FollowEquipmentModel> QueryFollowEquipment(string ID)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status DeleteFollowEquipment(string ID)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<string> GetMaintenanceMan(string station)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string condition, string maintenMananger, string caseStatus, string department)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPagingPost(Stream stream)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<TelnoDex.EventType> GetStationDepartment(string userID, string sysType, string isAll)
        {
            throw Pending();
        }

        public string GetStationByDepartment(string station)
        {
            // Passes the station text to HotlineCaseOper and returns its string reply as is.
            return HotlineCaseOper.GetStationByDepartment(station);
        }

        public CityServer.Lawer.Status GetHotlineInfo(Hotline hotline)
        {
            // HotlineCaseOper reports only success or failure as a bool, so a failed dispatch
            // always reaches the client as "1000" with the fixed text "热线派单失败", never with a
            // detail of the cause.
            return ToStatus(HotlineCaseOper.GetHotlineInfo(hotline), "热线派单失败");
        }

        public CityServer.Lawer.Status GetHotlineInfoIIS(string startTime, string endTime)
        {
            Status status = new Status();
            // Here the sync answers with a message instead of a bool. null or empty means success
            // ("0000"); any other text is both the error message and the reason for "1000". A null
            // reply stays null in errMsg rather than becoming "".
            status.errMsg = IISHotlineSyncOper.GetHotlineInfo(startTime, endTime);
            status.statusCode = string.IsNullOrEmpty(status.errMsg) ? "0000" : "1000";
            return status;
        }

        public CityServer.Lawer.Status TransformInset(Hotline hotline)
        {
            // Update of a hotline order. It uses the same bool-to-status mapping as the dispatch
            // above, with its own failure text.
            return ToStatus(HotlineCaseOper.UpdateHotlineInfo(hotline), "热线修改单子信息失败");
        }

        public CityServer.Lawer.Status GetDelayReplyInfo(HotDelay replyInfo)
        {
            // Delay reply from the hotline. When HotlineCaseOper returns false, ToStatus gives
            // "1000" with the fixed text "热线延期批复失败".
            return ToStatus(HotlineCaseOper.GetDelayReplyInfo(replyInfo), "热线延期批复失败");
        }

        public CityServer.Lawer.Results<string> AgreeApplyDelay(string ID, string isAgree, string oPinion)
        {
            // Forwards to CaseManageREST's four-argument AgreeApplyDelay with null in its second
            // position. The ID, agreement flag and opinion keep their order.
            return new CaseManageREST().AgreeApplyDelay(ID, null, isAgree, oPinion);
        }

        public CityServer.Lawer.Results<CaseItemNew> GetCaseOverviewBoxWithPaging_WJ(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string repairName, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string eventCode, string department, string readingTime, string reportTimeFrom, string reportTimeTo)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<CaseItemNew> GetCaseOverviewBoxWithPaging_WJPost(Stream stream)
        {
            throw Pending();
        }

        public Stream ExportData_WJ(string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string repairName, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string eventCode, string department, string readingTime, string reportTimeFrom, string reportTimeTo, string bbName)
        {
            throw Pending();
        }

        public Stream ExportData_WJPost(Stream stream)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<string> GetRepairNameList(string citeName)
        {
            throw Pending();
        }

        /// <summary>
        /// Applies the delay applications one at a time through CaseManageREST and answers with the
        /// Results of the last one tried.
        /// </summary>
        public CityServer.Lawer.Results<string> setMultApplyOverTime(List<TelnoDex.ApplyModel> applyInfo)
        {
            Results<string> results = new Results<string>();
            // A null or empty list is answered at once with "1004" and "延期申请为空". Otherwise the
            // loop would run zero times and return a Results that no call has filled.
            if (applyInfo == null || applyInfo.Count == 0)
            {
                results.say.statusCode = "1004";
                results.say.errMsg = "延期申请为空";
                return results;
            }
            foreach (ApplyModel apply in applyInfo)
            {
                // Each item gets its own CaseManageREST, and its reply replaces results, so only
                // the latest reply is kept; earlier successes are not reported one by one.
                results = new CaseManageREST().setApplyOverTime(apply);
                // Stops at the first reply whose status is not "0000". With three items where the
                // second fails, the first stays applied, the third is never sent, and the client
                // sees the second's status; nothing here undoes the first.
                if (results.say.statusCode != "0000")
                {
                    break;
                }
            }
            return results;
        }

        public CityServer.Lawer.Results<string> BatchMaintenanceDelayHistoryData(string action)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<TelnoDex.ApplyModel> GetApplyOverTimeInfo(string userId, string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string applyInfo, string applyStates, string whereSql)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string belongToarea, string isUnusual, string id, string typeValve)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasksPOST(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string belongToarea, string isUnusual, string id, string typeValve)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<TelnoDex.EventItemState> GetTaskBoxStateNum(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, int notStartTime, string typeValve, string belongToarea, string isUnusual)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string belongToarea)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<string> EquipmentMaintenanceScheduleTasksExportPost(string userID, Stream data)
        {
            // Hands the user id and the raw body stream to CaseManageREST unchanged, so that
            // service reads and parses the body itself.
            return new CaseManageREST().EquipmentMaintenanceScheduleTasksExportPost(userID, data);
        }

        public System.ServiceModel.Channels.Message GetToken(string token)
        {
            throw Pending();
        }

        public System.ServiceModel.Channels.Message GetTokenPost(Stream requestStream)
        {
            throw Pending();
        }

        public System.ServiceModel.Channels.Message LoginOut(string token)
        {
            throw Pending();
        }

        public System.ServiceModel.Channels.Message LoginOutPost(Stream requestStream)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<PipeData> GetPipeData(string layerName, string year)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status SavePipeData(string year, string pipiManageData)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status SavePipeDataPost(Stream requestStream)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status UpdateTubeAge()
        {
            throw Pending();
        }

        public CityServer.Lawer.Status GisInfoBatchUpdate(GisInfoModel GisInfo)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<string> WJ_ExportEventOverviewInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation)
        {
            Results<string> results = new Results<string>();
            string statusCode, errMsg;
            // The export yields one string, which is added as the only item of getMe. Its outcome
            // comes back through the out parameters, as for the paged queries.
            results.getMe.Add(new WJEventManageOper().WJ_ExportEventOverviewInfo(sortFields, direction, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, out statusCode, out errMsg));
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<string> ScheduleTasksDispatch(string userID, string checkState, string taskCodes, string bizName, string area, string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string taskInfo, string cureMan, string station)
        {
            // Forwards to CaseManageREST's ScheduleTasksDispatch. station is passed right after
            // bizName, ahead of area, while the remaining values keep the order of this signature.
            return new CaseManageREST().ScheduleTasksDispatch(userID, checkState, taskCodes, bizName, station, area, content, dateFrom, dateTo, endDateFrom, endDateTo, taskInfo, cureMan);
        }

        public CityServer.Lawer.Results<AllCodeList> WJ_BatchExport()
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<CityServer.Maintenance.Zallato.DAL.EventItemInfo> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            Results<EventItemInfo> results = new Results<EventItemInfo>();
            int size, index, total;
            string statusCode, errMsg;
            // Same text-to-number handling as the leak ledger: a missing or malformed pageSize or
            // pageIndex becomes 0 before JLEventManage sees it.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            // A new JLEventManage per call. It returns the page's items and reports the total
            // count and the status through its out parameters.
            results.getMe = new JLEventManage().GetEventBoxWithPaging(size, index, sortFields, direction, userID, businessType, eventState, eventName, eventInfo, station, reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType, out total, out statusCode, out errMsg);
            results.totalRcdNum = total;
            results.currentPageIndex = index;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<CityServer.Maintenance.Zallato.DAL.FmCuring> GetFmCuring(string gisCode)
        {
            throw Pending();
        }

        public string ChangeRoundPatrolArea()
        {
            throw Pending();
        }

        public string DisPatchTask()
        {
            throw Pending();
        }

        public CityServer.Lawer.Status DeleteTransformate(string ID)
        {
            // Passes the id through; TransformOper's Status is the reply as is.
            return TransformOper.DeleteTransformate(ID);
        }

        public CityServer.Lawer.Results<TransList> GetTransformate(string pageSize, string pageIndex, string sortFields, string direction, string name, string startDate, string endDate, string changeDetail, string protypes)
        {
            Results<TransList> results = new Results<TransList>();
            int size, index, total;
            string statusCode, errMsg;
            // Paging text is parsed as in the other boxes, with 0 for anything int.TryParse
            // rejects.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            // TransformOper filters the transfer projects by name, date range, change detail and
            // project types, and hands back the page with its total and status.
            results.getMe = TransformOper.GetTransformate(size, index, sortFields, direction, name, startDate, endDate, changeDetail, protypes, out total, out statusCode, out errMsg);
            results.totalRcdNum = total;
            results.currentPageIndex = index;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Status TransformateInset(TransList items)
        {
            // Inserts the given record through TransformOper and returns its Status unchanged.
            return TransformOper.TransformateInset(items);
        }

        public CityServer.Lawer.Status ValveStateChangeRecord(string OID, string valveID, string geometry, string position, string caliber, string oldState, string newState, string updateMan,string valveType)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<ValveStateChangeModel> GetValveStateChangeRecord(string time)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status CloseValveStateChangeWarn(string ID)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<ValveStateChangeAllModel> GetValveStateChangeAllRecord(string dateFrom, string dateTo, string man)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status AddChangeHistoryOfValve(string OID, string No, string position, string type, string action, string firm, string time, string man)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<CityServer.Maintenance.Model.maintenanceInfo.LifeCycleModel> GetLifeCycleOfValve(string No)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<PatrolHistroy> GetPatrolHistroyOfValve(string No)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<CuringHistroy> GetCuringHistroyOfValve(string No)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<ValveStateChangeAllModel> GetSwitchHistroyOfValve(string No)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<ChangeHistroy> GetChangeHistroyOfValve(string No)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<string> ExportTable(string No, string tableName)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status SyncInitialData(string type, string time)
        {
            throw Pending();
        }

        public CityServer.Lawer.Status UpdateUndertakingTime()
        {
            throw Pending();
        }

        public string GetHotlineInfoForSS()
        {
            // The hotline syncs below take no arguments and return HotlineCaseOper's string as is,
            // with no envelope.
            return HotlineCaseOper.GetHotlineInfoForSS();
        }

        public string SynscUserInfoForSS()
        {
            return HotlineCaseOper.SynscUserInfoForSS();
        }

        public string GetHotlineInfoForFailCase()
        {
            return HotlineCaseOper.GetHotlineInfoForFailCase();
        }

        public string GetHotlineInfoForForRxCase()
        {
            return HotlineCaseOper.GetHotlineInfoForForRxCase();
        }

        public string UpdateYQInfoFroSSCase()
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<string> GetJLFeedbackTableList(string bizName, string caseNo, string projectNo, string type, string eventCode)
        {
            Results<string> results = new Results<string>();
            string statusCode, errMsg;
            // A new JLEventManage per call. The list of feedback table names comes back in getMe,
            // with the outcome in the two out strings.
            results.getMe = new JLEventManage().GetJLFeedbackTableList(bizName, caseNo, projectNo, eventCode, type, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<string> ExportTaskInfo(string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<string> ExportAssociation(string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            throw Pending();
        }

        public CityServer.Lawer.Results<LineAnalysis> GetOneMapLineAnalysis(string dateFrom, string dateTo, string userID)
        {
            Results<LineAnalysis> results = new Results<LineAnalysis>();
            string statusCode, errMsg;
            // OneMap is built per call. The line analysis for the date range and user fills getMe,
            // and its status fills say.
            results.getMe = new OneMap().GetOneMapLineAnalysis(dateFrom, dateTo, userID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<Transform> GetTransformAnalysis()
        {
            Results<Transform> results = new Results<Transform>();
            string statusCode, errMsg;
            // Takes no filters. OneMap's transfer analysis comes back with its status through the
            // out parameters.
            results.getMe = new OneMap().GetTransformAnalysis(out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<CityServer.Maintenance.Zallato.DAL.EventItemInfo> GetEventBoxWithPagingOfWJ(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            Results<EventItemInfo> results = new Results<EventItemInfo>();
            int size, index, total;
            string statusCode, errMsg;
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            // Same paging pattern as GetEventBoxWithPaging, routed to JLEventManage's variant of
            // the box query.
            results.getMe = new JLEventManage().GetEventBoxWithPagingOfWJ(size, index, sortFields, direction, userID, businessType, eventState, eventName, eventInfo, station, reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType, out total, out statusCode, out errMsg);
            results.totalRcdNum = total;
            results.currentPageIndex = index;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public string QueryName(string mapServerName, string layerId)
        {
            // Returns OneMap's name lookup for the map server and layer id as a bare string.
            return new OneMap().QueryName(mapServerName, layerId);
        }

        public CityServer.Lawer.ProductResults<CityServer.IntegratedServer.SummaryData> GetCollectData()
        {
            // Returns OneMap's ProductResults unchanged; no fields are copied here.
            return new OneMap().GetCollectData();
        }

        public CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {
            Results<EventItem> results = new Results<EventItem>();
            int size, index, total;
            string statusCode, errMsg;
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            // EventAndCaseOper fills the page, the total and the status. totalRcdNum and
            // currentPageIndex are copied back as in the other paged operations.
            results.getMe = new EventAndCaseOper().GetEventOverviewWithPaging(size, index, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out total, out statusCode, out errMsg);
            results.totalRcdNum = total;
            results.currentPageIndex = index;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewWithPagingPost(Stream requestStream)
        {
            // POST route of the overview. The form is read once through Form, each field is picked
            // by name, and the GET method does all the parsing, so both routes share one
            // conversion. An absent field arrives as null.
            NameValueCollection f = Form(requestStream);
            return GetEventOverviewWithPaging(f["pageSize"], f["pageIndex"], f["sortFields"], f["direction"], f["userID"], f["station"], f["businessType"], f["eventState"], f["eventName"], f["eventInfo"], f["reportDepart"], f["reporter"], f["dateFrom"], f["dateTo"], f["sameStation"], f["sysType"]);
        }

        public CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode, errMsg;
            // sysType is passed second, right after userID, ahead of station. The other filters
            // keep this signature's order.
            results.getMe = new EventAndCaseOper().GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewStateNumPost(Stream requestStream)
        {
            // Form fields map by name onto the GET overload's parameters, so their order in the
            // body does not matter.
            NameValueCollection f = Form(requestStream);
            return GetEventOverviewStateNum(f["userID"], f["station"], f["businessType"], f["eventState"], f["eventName"], f["eventInfo"], f["reportDepart"], f["reporter"], f["dateFrom"], f["dateTo"], f["sysType"], f["sameStation"]);
        }

        public CityServer.Lawer.Results<TelnoDex.EventCaseStatModel> GetEventAndCaseStatistic(string userID, string sysType, string reporter)
        {
            Results<EventCaseStatModel> results = new Results<EventCaseStatModel>();
            string statusCode, errMsg;
            // The statistic for the user, system type and reporter comes back in getMe, with the
            // outcome in say.
            results.getMe = new EventAndCaseOper().GetEventAndCaseStatistic(userID, sysType, reporter, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode, errMsg;
            // Calls EventAndCaseOper's GetEventOverviewEventNum, so the counts returned are those
            // of that method.
            results.getMe = new EventAndCaseOper().GetEventOverviewEventNum(userID, eventName, dateFrom, dateTo, sysType, station, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewNumPost(Stream stream)
        {
            // POST route of GetEventOverviewNum: the six form fields are read by name and passed
            // on unchanged.
            NameValueCollection f = Form(stream);
            return GetEventOverviewNum(f["userID"], f["eventName"], f["dateFrom"], f["dateTo"], f["sysType"], f["station"]);
        }

        public CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventStatesOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode, errMsg;
            // Same filters as GetEventOverviewNum, answered by EventAndCaseOper's per-state count.
            results.getMe = new EventAndCaseOper().GetEventStatesOverviewNum(userID, eventName, dateFrom, dateTo, sysType, station, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventStatesOverviewNumPost(Stream stream)
        {
            // POST route of GetEventStatesOverviewNum. Like the other POST routes, it reads the
            // body through Form before delegating.
            NameValueCollection f = Form(stream);
            return GetEventStatesOverviewNum(f["userID"], f["eventName"], f["dateFrom"], f["dateTo"], f["sysType"], f["station"]);
        }

        public CityServer.Lawer.Results<TelnoDex.CaseItem> GetStardEventDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo)
        {
            Results<CaseItem> results = new Results<CaseItem>();
            int size, index, total;
            string statusCode, errMsg;
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            // userID goes first to GetCurrentUserDoneBox, ahead of the paging values. The
            // remaining filters follow in this signature's order.
            results.getMe = new EventAndCaseOper().GetCurrentUserDoneBox(userID, size, index, sortFields, direction, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo, out total, out statusCode, out errMsg);
            results.totalRcdNum = total;
            results.currentPageIndex = index;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public string RxCaseStatusUpdate(List<string> datas)
        {
            // Hands the list of strings to HistoryThreeCaseOper's status update and returns its
            // string reply.
            return new HistoryThreeCaseOper().RxCaseStatusUpdate(datas);
        }

        public string RxCaseOverTimeUpdate()
        {
            // Takes no arguments and returns HistoryThreeCaseOper's reply for the overtime update.
            return new HistoryThreeCaseOper().RxCaseOverTimeUpdate();
        }

        public string RxCaseHandBackUpdate()
        {
            // Takes no arguments and returns HistoryThreeCaseOper's reply for the hand-back
            // update.
            return new HistoryThreeCaseOper().RxCaseHandBackUpdate();
        }
    }
}
