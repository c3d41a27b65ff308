// Written from the contract (IREST): the service class, which no file held. Each operation whose work
// the part's classes hold hands on to it (CaseManageOper, StatisticsManageOper, AutoCreateAlarmTaskOper,
// FacilityMaintenanceStatiscOper); the others are in REST.Written.cs.
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Newtonsoft.Json;
using TelnoDex;

namespace CityServer.Maintenance.PeldaVex
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class REST : IREST
    {
        /// <summary>
        /// Hands the event id and the id list to a new CaseManageOper, which reports its outcome
        /// only through the two out strings. Those strings are copied unchanged into the returned
        /// Status, so an outcome reaches the caller as a status code and message, not as anything
        /// this method checks or interprets.
        /// </summary>
        public Status AddAccountIDs(string eventid, List<string> ids)
        {
            string st, err;
            new CaseManageOper().AddAccountIDs(eventid, ids, out st, out err);
            return new Status { statusCode = st, errMsg = err };
        }

        /// <summary>
        /// Wraps the operation's list in a Results envelope. Most methods below repeat this shape:
        /// declare the out strings, build an empty Results, call the operation, put its list in
        /// getMe, then copy status and message into result.say.
        /// </summary>
        public Results<AssignmentTicketModel> GetAssignmentTicketList(string equipId, string caseNo)
        {
            string st, err;
            var result = new Results<AssignmentTicketModel>();
            // Each request builds its own CaseManageOper, so concurrent calls, which
            // ConcurrencyMode.Multiple on this class permits, never share one operation instance.
            var list = new CaseManageOper().GetAssignmentTicketList(equipId, caseNo, out st, out err);
            // getMe is replaced only when the operation returns a non-null list. On null, getMe
            // keeps whatever the Results constructor set up, and the status fields below are still
            // filled in, so errMsg is where the caller learns why.
            if (list != null) result.getMe = list;
            // Writes into result.say directly, with no null check, so this relies on the Results
            // constructor having created say.
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Same Status-only shape as AddAccountIDs, keyed by equipment id and case number; nothing
        /// but the operation's status and message comes back.
        /// </summary>
        public Status DeleteAccountInfo(string equipId,string caseNo)
        {
            string st, err;
            new CaseManageOper().DeleteAccountInfo(equipId, caseNo, out st, out err);
            return new Status { statusCode = st, errMsg = err };
        }

        /// <summary>
        /// Each element of getMe is itself a List&lt;TableValue&gt;, so the response is a list of
        /// row lists rather than one flat list. key, value and fbBiz are forwarded as given.
        /// </summary>
        public Results<List<TableValue>> GetGasDetectionInfoList(string key, string value, string fbBiz)
        {
            string st, err;
            var result = new Results<List<TableValue>>();
            var list = new CaseManageOper().GetGasDetectionInfoList(key, value, fbBiz, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// The value returned for taskNO is assigned to getMe as a whole, so the operation yields a
        /// collection of strings even though the local is typed by inference and the method name
        /// suggests a single id.
        /// </summary>
        public Results<string> GetGasFeedBackIDInfo(string taskNO)
        {
            string st, err;
            var result = new Results<string>();
            var list = new CaseManageOper().GetGasFeedBackIDInfo(taskNO, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Links a task record to feedback records. feedbackIds travels as one string, so any
        /// splitting of several ids is left to CaseManageOper, and only the status pair is
        /// returned.
        /// </summary>
        public Status AssociateCaseToFBRecord(string taskTable, string taskCode, string feedbackTable, string feedbackIds)
        {
            string st, err;
            new CaseManageOper().AssociateCaseToFBRecord(taskTable, taskCode, feedbackTable, feedbackIds, out st, out err);
            return new Status { statusCode = st, errMsg = err };
        }

        /// <summary>
        /// Unpaged query with four filters passed through as strings. totalRcdNum is never set
        /// here, so it keeps its constructed value.
        /// </summary>
        public Results<ScheduleTask> GetAccountInfoList(string userID, string bizName,string eventCode, string caseNo)
        {
            string st, err;
            var result = new Results<ScheduleTask>();
            var list = new CaseManageOper().GetAccountInfoList(userID, bizName, eventCode, caseNo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged query. pageSize and pageIndex arrive as strings and are converted with
        /// DBTool.ToInt before reaching the operation, whose out total is returned as totalRcdNum
        /// so a client can size its pager.
        /// </summary>
        public Results<ScheduleTask> GetAccountInfoByID(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string IdList)
        {
            string st, err;
            int total;
            var result = new Results<ScheduleTask>();
            // All other filters, including IdList, dateFrom and dateTo, are forwarded as raw
            // strings. total, st and err are out parameters, so the call assigns each before it is
            // read below.
            var list = new CaseManageOper().GetAccountInfoByID(userID, DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo, IdList, out total, out st, out err);
            if (list != null) result.getMe = list;
            // total is copied even when list is null, since the out parameter is always assigned
            // by the call.
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Looks up equipment GIS data for a business by layer and code, using the usual list
        /// envelope.
        /// </summary>
        public Results<EquipGisModel> GetEquipGISInfo(string bizName, string GisLayer, string GisCode)
        {
            string st, err;
            var result = new Results<EquipGisModel>();
            var list = new CaseManageOper().GetEquipGISInfo(bizName, GisLayer, GisCode, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Returns the field names for the given user and business as a list of strings in getMe.
        /// </summary>
        public Results<string> GetAccountFieldNameList(string userID, string bizName)
        {
            string st, err;
            var result = new Results<string>();
            var list = new CaseManageOper().GetAccountFieldNameList(userID, bizName, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Unlike its neighbours, returns the operation's string straight to the caller with no
        /// Results or Status envelope, so there is no statusCode or errMsg for this call.
        /// </summary>
        public string AutoCreateAlarmTask()
        {
            // AutoCreateAlarmTaskOper is called statically rather than created per request. Any
            // static state it holds is therefore shared by all concurrent calls to this service.
            return AutoCreateAlarmTaskOper.AutoCreateAlarmTask();
        }

        /// <summary>
        /// Puts the operation's one string in getMe as its only element. No out strings exist here,
        /// so result.say is never written and keeps its constructed values.
        /// </summary>
        public Results<string> AutoClostAlarmTask()
        {
            var result = new Results<string>();
            // Calling Add on getMe needs the Results constructor to have created that list; this
            // code makes no check.
            result.getMe.Add(AutoCreateAlarmTaskOper.AutoClostAlarmTask());
            return result;
        }

        /// <summary>
        /// Same envelope as AutoClostAlarmTask: one string from the static operation in getMe, with
        /// say left untouched.
        /// </summary>
        public Results<string> AutoStartPreAlarmTask()
        {
            var result = new Results<string>();
            result.getMe.Add(AutoCreateAlarmTaskOper.AutoStartPreAlarmTask());
            return result;
        }

        /// <summary>
        /// StartAlarmTask gives back only its out strings, so getMe stays as constructed and the
        /// caller reads the outcome from say alone.
        /// </summary>
        public Results<string> StartAlarmTask(string level)
        {
            string st, err;
            var result = new Results<string>();
            AutoCreateAlarmTaskOper.StartAlarmTask(level, out st, out err);
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// The operation's returned string becomes the single entry of getMe. Unlike the list
        /// methods there is no null check, so whatever comes back is added as it stands, and the
        /// status pair is filled in as well.
        /// </summary>
        public Results<string> StartFloodAlarm(string alarmLevel, string planID)
        {
            string st, err;
            var result = new Results<string>();
            result.getMe.Add(new CaseManageOper().StartFloodAlarm(alarmLevel, planID, out st, out err));
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// endMissions is forwarded unchanged. The result takes the same single-string shape as
        /// StartFloodAlarm, with the status pair set after the call.
        /// </summary>
        public Results<string> EndFloodAlarm(bool endMissions)
        {
            string st, err;
            var result = new Results<string>();
            result.getMe.Add(new CaseManageOper().EndFloodAlarm(endMissions, out st, out err));
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Takes no filters; the full set of entries comes from CaseManageOper in the usual list
        /// envelope.
        /// </summary>
        public Results<FloodAlarmModel> GetAlarmList()
        {
            string st, err;
            var result = new Results<FloodAlarmModel>();
            var list = new CaseManageOper().GetAlarmList(out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// alarmLevel is forwarded as a string, so any parsing or validation of the level is left
        /// to the operation.
        /// </summary>
        public Results<FloodAlarmPlanModel> GetFloodAlarmMissions(string alarmLevel)
        {
            string st, err;
            var result = new Results<FloodAlarmPlanModel>();
            var list = new CaseManageOper().GetFloodAlarmMissions(alarmLevel, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// bizType, floodType and userId pass straight through. The list goes to getMe only when it
        /// is non-null.
        /// </summary>
        public Results<floodInfoModel> GetTaskInfoByBizType(string bizType, string floodType, string userId)
        {
            string st, err;
            var result = new Results<floodInfoModel>();
            var list = new CaseManageOper().GetTaskInfoByBizType(bizType, floodType, userId, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// year, monthFrom and monthTo stay strings here. Parsing them and checking that the months
        /// form a range is up to the operation.
        /// </summary>
        public Results<AlertStatistics> GetAlertStatisticsByYear(string year, string monthFrom, string monthTo)
        {
            string st, err;
            var result = new Results<AlertStatistics>();
            var list = new CaseManageOper().GetAlertStatisticsByYear(year, monthFrom, monthTo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// data is forwarded as a raw string together with keepType. Each element of getMe is
        /// itself a list of strings, one per entry the operation returns.
        /// </summary>
        public Results<List<string>> CreateMultPlanInfo(string data, string keepType)
        {
            string st, err;
            var result = new Results<List<string>>();
            var list = new CaseManageOper().CreateMultPlanInfo(data, keepType, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Takes no input and returns only the operation's status pair.
        /// </summary>
        public Status SynPatrolArea()
        {
            string st, err;
            new CaseManageOper().SynPatrolArea(out st, out err);
            return new Status { statusCode = st, errMsg = err };
        }

        /// <summary>
        /// Returns a raw WCF Message that this class's Json helper builds from the operation's
        /// result. It bypasses the Results envelope, so no statusCode or errMsg fields are added by
        /// this method.
        /// </summary>
        public Message GetInspectionWellInfo()
        {
            return Json(new CaseManageOper().GetInspectionWellInfo());
        }

        /// <summary>
        /// The first of the methods handing work to StatisticsManageOper, which, like
        /// CaseManageOper, is created fresh for each request. The six arguments are forwarded as
        /// strings in the order the operation takes them.
        /// </summary>
        public Results<PipeStatisticsInfo> GetPipeStatisticsInfo(string roadRange, string rainSection, string sewageSection, string combineSection, string checkWell, string IntoWsterWell)
        {
            string st, err;
            var result = new Results<PipeStatisticsInfo>();
            var list = new StatisticsManageOper().GetPipeStatisticsInfo(roadRange, rainSection, sewageSection, combineSection, checkWell, IntoWsterWell, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetPipeStatisticsInfo with the same six arguments. getMe receives
        /// the strings the operation returns, and the status pair is set as usual.
        /// </summary>
        public Results<string> ExportPipeStatisticsInfo(string roadRange, string rainSection, string sewageSection, string combineSection, string checkWell, string IntoWsterWell)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportPipeStatisticsInfo(roadRange, rainSection, sewageSection, combineSection, checkWell, IntoWsterWell, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Single case-number lookup that still comes back as a list in getMe.
        /// </summary>
        public Results<JsgdInfo> GetJsgdInfoByCaseno(string Caseno)
        {
            string st, err;
            var result = new Results<JsgdInfo>();
            var list = new CaseManageOper().GetJsgdInfoByCaseno(Caseno, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// year plus a date range are forwarded as strings. Any precedence between year and the
        /// dates is decided by the operation.
        /// </summary>
        public Results<ConstructsiteAndIllegalityInfo> GetConstructsiteAndIllegalityList(string year, string dateFrom, string dateTo)
        {
            string st, err;
            var result = new Results<ConstructsiteAndIllegalityInfo>();
            var list = new StatisticsManageOper().GetConstructsiteAndIllegalityList(year, dateFrom, dateTo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged detail list. The two paging strings go through DBTool.ToInt, and the out total
        /// becomes totalRcdNum even when no list comes back.
        /// </summary>
        public Results<ConstructAndIllegalDetailList> GetConstructAndIllegalDetailList(string pageSize, string pageIndex, string dateFrom, string dateTo, string patrolMan, string eventInfo, string illegalType)
        {
            string st, err;
            int total;
            var result = new Results<ConstructAndIllegalDetailList>();
            var list = new StatisticsManageOper().GetConstructAndIllegalDetailList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, patrolMan, eventInfo, illegalType, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Same filters as GetConstructAndIllegalDetailList without the paging pair. Because no
        /// total is returned, totalRcdNum is left as constructed.
        /// </summary>
        public Results<ConstructAndIllegalDetailList> GetConstructAndIllegalDetailListWithNoPaging(string dateFrom, string dateTo, string patrolMan, string eventInfo, string illegalType)
        {
            string st, err;
            var result = new Results<ConstructAndIllegalDetailList>();
            var list = new StatisticsManageOper().GetConstructAndIllegalDetailListWithNoPaging(dateFrom, dateTo, patrolMan, eventInfo, illegalType, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export of the detail list filtered by four values only. Unlike the list methods it takes
        /// no illegalType, so that filter cannot be applied through this call.
        /// </summary>
        public Results<string> ExportConstructAndIllegalDetailUrl(string dateFrom, string dateTo, string patrolMan, string eventInfo)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportConstructAndIllegalDetailUrl(dateFrom, dateTo, patrolMan, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged water-level records. The paging strings are converted with DBTool.ToInt, and total
        /// feeds totalRcdNum.
        /// </summary>
        public Results<PipelineWaterLevelRecordInfo> GetPipelineWaterLevelList(string pageSize, string pageIndex, string dateFrom, string dateTo, string location, string department, string patrolMan)
        {
            string st, err;
            int total;
            var result = new Results<PipelineWaterLevelRecordInfo>();
            var list = new StatisticsManageOper().GetPipelineWaterLevelList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, location, department, patrolMan, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetPipelineWaterLevelList with the same filters minus paging.
        /// </summary>
        public Results<string> ExportPipelineWaterLevelInfoUrl(string dateFrom, string dateTo, string location, string department, string patrolMan)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportPipelineWaterLevelInfoUrl(dateFrom, dateTo, location, department, patrolMan, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged check-well list. isDisease is forwarded as a string, so how its values are read is
        /// decided by StatisticsManageOper.
        /// </summary>
        public Results<CheckWellPatrolInfo> GetCheckWellDrainageFacilityList(string pageSize, string pageIndex, string dateFrom, string dateTo, string station, string location, string department, string patrolMan, string isDisease)
        {
            string st, err;
            int total;
            var result = new Results<CheckWellPatrolInfo>();
            var list = new StatisticsManageOper().GetCheckWellDrainageFacilityList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, station, location, department, patrolMan, isDisease, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetCheckWellDrainageFacilityList with identical filters except
        /// paging.
        /// </summary>
        public Results<string> ExportCheckWellDrainageFacilityUrl(string dateFrom, string dateTo, string station, string location, string department, string patrolMan, string isDisease)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportCheckWellDrainageFacilityUrl(dateFrom, dateTo, station, location, department, patrolMan, isDisease, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged drainage-facility list, filtered further by deviceType as well as isDisease.
        /// </summary>
        public Results<DrainageFacilityPatrolInfo> GetDrainageFacilityList(string pageSize, string pageIndex, string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease, string deviceType)
        {
            string st, err;
            int total;
            var result = new Results<DrainageFacilityPatrolInfo>();
            var list = new StatisticsManageOper().GetDrainageFacilityList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, location, department, patrolMan, isDisease, deviceType, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetDrainageFacilityList, keeping deviceType and isDisease.
        /// </summary>
        public Results<string> ExportDrainageFacilityUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease, string deviceType)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportDrainageFacilityUrl(dateFrom, dateTo, location, department, patrolMan, isDisease, deviceType, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged inverted-siphon list following the same paging and total pattern as the other
        /// statistics lists.
        /// </summary>
        public Results<InvertedSiphonPatrolInfo> GetInvertedSiphonInfoList(string pageSize, string pageIndex, string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease)
        {
            string st, err;
            int total;
            var result = new Results<InvertedSiphonPatrolInfo>();
            var list = new StatisticsManageOper().GetInvertedSiphonInfoList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, location, department, patrolMan, isDisease, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetInvertedSiphonInfoList without paging.
        /// </summary>
        public Results<string> ExportInvertedSiphonInfoUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportInvertedSiphonInfoUrl(dateFrom, dateTo, location, department, patrolMan, isDisease, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export with the same six filters as ExportInvertedSiphonInfoUrl but a different
        /// operation. No paged list in this class pairs with it.
        /// </summary>
        public Results<string> ExportDrainageFacilityCoverUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportDrainageFacilityCoverUrl(dateFrom, dateTo, location, department, patrolMan, isDisease, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Statistic list filtered by year, date range, patrol man and event info. No paging, so
        /// totalRcdNum is not set.
        /// </summary>
        public Results<FacilityIllegalStatistic> GetFacilityIllegalList(string year, string dateFrom, string dateTo, string patrolMan, string eventInfo)
        {
            string st, err;
            var result = new Results<FacilityIllegalStatistic>();
            var list = new StatisticsManageOper().GetFacilityIllegalList(year, dateFrom, dateTo, patrolMan, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetFacilityIllegalList. It takes no year, only the date range and
        /// the two text filters.
        /// </summary>
        public Results<string> ExportFacilityIllegalDetailUrl(string dateFrom, string dateTo, string patrolMan, string eventInfo)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportFacilityIllegalDetailUrl(dateFrom, dateTo, patrolMan, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged maintenance list with facility type, location, event info and station filters. The
        /// out total goes into totalRcdNum.
        /// </summary>
        public Results<FacilityMaintenanceInfo> GetFacilityMaintenanceList(string pageSize, string pageIndex, string dateFrom, string dateTo, string facilityType, string location, string eventInfo, string station)
        {
            string st, err;
            int total;
            var result = new Results<FacilityMaintenanceInfo>();
            var list = new StatisticsManageOper().GetFacilityMaintenanceList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, facilityType, location, eventInfo, station, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Aggregate counterpart of GetFacilityMaintenanceList. It shares its filters except
        /// station and paging.
        /// </summary>
        public Results<FacilityStatisticalInfo> GetFacilityStatisticalInfo(string dateFrom, string dateTo, string facilityType, string location, string eventInfo)
        {
            string st, err;
            var result = new Results<FacilityStatisticalInfo>();
            var list = new StatisticsManageOper().GetFacilityStatisticalInfo(dateFrom, dateTo, facilityType, location, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetFacilityMaintenanceList, keeping station but dropping paging.
        /// </summary>
        public Results<string> ExportFacilityMaintenanceUrl(string dateFrom, string dateTo, string facilityType, string location, string eventInfo, string station)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportFacilityMaintenanceUrl(dateFrom, dateTo, facilityType, location, eventInfo, station, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Takes only type, and the operation has no out status. result.say is never written, so a
        /// caller cannot tell failure from an empty getMe through the status fields.
        /// </summary>
        public Results<string> ExportFacilityMaintenanceUrlIIS(string type)
        {
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportFacilityMaintenanceUrlIIS(type);
            if (list != null) result.getMe = list;
            return result;
        }

        /// <summary>
        /// Paged emergency-deal list filtered by event state as well as facility type and station.
        /// </summary>
        public Results<FacilityEmergencyDealInfo> GetFacilityEmergencyDealList(string pageSize, string pageIndex, string dateFrom, string dateTo, string facilityType, string eventState, string eventInfo, string station)
        {
            string st, err;
            int total;
            var result = new Results<FacilityEmergencyDealInfo>();
            var list = new StatisticsManageOper().GetFacilityEmergencyDealList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, facilityType, eventState, eventInfo, station, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetFacilityEmergencyDealList with the same filters minus paging.
        /// </summary>
        public Results<string> ExportFacilityEmergencyDealUrl(string dateFrom, string dateTo, string facilityType, string eventState, string eventInfo, string station)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportFacilityEmergencyDealUrl(dateFrom, dateTo, facilityType, eventState, eventInfo, station, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Reuses FacilityEmergencyDealInfo as its element type but calls a separate operation that
        /// filters by department instead of facility type.
        /// </summary>
        public Results<FacilityEmergencyDealInfo> GetFacilityDailyPatrolDealList(string pageSize, string pageIndex, string dateFrom, string dateTo, string eventState, string eventInfo, string department, string station)
        {
            string st, err;
            int total;
            var result = new Results<FacilityEmergencyDealInfo>();
            var list = new StatisticsManageOper().GetFacilityDailyPatrolDealList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, eventState, eventInfo, department, station, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetFacilityDailyPatrolDealList with the same six filters.
        /// </summary>
        public Results<string> ExportFacilityDailyPatrolDealUrl(string dateFrom, string dateTo, string eventState, string eventInfo, string department, string station)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportFacilityDailyPatrolDealUrl(dateFrom, dateTo, eventState, eventInfo, department, station, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged special-task list filtered by task source, event info and station. No export
        /// method for it appears in this class.
        /// </summary>
        public Results<FacilitySpecialTasksInfo> GetFacilitySpecialTasksList(string pageSize, string pageIndex, string dateFrom, string dateTo, string taskSource, string eventInfo, string station)
        {
            string st, err;
            int total;
            var result = new Results<FacilitySpecialTasksInfo>();
            var list = new StatisticsManageOper().GetFacilitySpecialTasksList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, taskSource, eventInfo, station, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Goes through CaseManageOper rather than the statistics operation, and returns the areas
        /// for a user, business and station.
        /// </summary>
        public Results<BizArea> GetBizAreas(string userID, string bizName,string station)
        {
            string st, err;
            var result = new Results<BizArea>();
            var list = new CaseManageOper().GetBizAreas(userID, bizName, station, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Date-range-only query; both bounds stay strings until the operation handles them.
        /// </summary>
        public Results<AfterRainEvaluateInfo> GetAfterRainEvaluateInfo(string dateFrom, string dateTo)
        {
            string st, err;
            var result = new Results<AfterRainEvaluateInfo>();
            var list = new StatisticsManageOper().GetAfterRainEvaluateInfo(dateFrom, dateTo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Same date-range shape as GetAfterRainEvaluateInfo, returning police point records.
        /// </summary>
        public Results<PolicePointInfo> GetPoliceEventInfo(string dateFrom, string dateTo)
        {
            string st, err;
            var result = new Results<PolicePointInfo>();
            var list = new StatisticsManageOper().GetPoliceEventInfo(dateFrom, dateTo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged event overview with sixteen arguments. Only pageSize and pageIndex are converted,
        /// with DBTool.ToInt, and the rest are forwarded in order as strings, so their positions
        /// must match the operation's signature exactly.
        /// </summary>
        public Results<PolicePointInfo> GetEventOverviewWithPagingForPoliceEvent(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {
            string st, err;
            int total;
            var result = new Results<PolicePointInfo>();
            // sameStation and sysType travel as strings. Any reading of them as flags is left to
            // CaseManageOper.
            var list = new CaseManageOper().GetEventOverviewWithPagingForPoliceEvent(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out total, out st, out err);
            if (list != null) result.getMe = list;
            // totalRcdNum carries the operation's total for the filtered set, set even if list is
            // null.
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged tunnel patrol list filtered by event type and info, with the usual total handling.
        /// </summary>
        public Results<TunnelPatrolAndDealInfo> GetTunnelPatrolAndDealList(string pageSize, string pageIndex, string dateFrom, string dateTo, string eventType, string eventInfo)
        {
            string st, err;
            int total;
            var result = new Results<TunnelPatrolAndDealInfo>();
            var list = new StatisticsManageOper().GetTunnelPatrolAndDealList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, eventType, eventInfo, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Unpaged variant of GetTunnelPatrolAndDealList with the same four filters and no
        /// totalRcdNum.
        /// </summary>
        public Results<TunnelPatrolAndDealInfo> GetTunnelPatrolAndDealListWithNoPaging(string dateFrom, string dateTo, string eventType, string eventInfo)
        {
            string st, err;
            var result = new Results<TunnelPatrolAndDealInfo>();
            var list = new StatisticsManageOper().GetTunnelPatrolAndDealListWithNoPaging(dateFrom, dateTo, eventType, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of the tunnel patrol list, taking the same four filters.
        /// </summary>
        public Results<string> ExportTunnelPatrolAndDealUrl(string dateFrom, string dateTo, string eventType, string eventInfo)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportTunnelPatrolAndDealUrl(dateFrom, dateTo, eventType, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// The operation returns one BlockageAnalysis object, which becomes the single element of
        /// getMe. There is no null check, so it is added as it stands.
        /// </summary>
        public Results<BlockageAnalysis> BlockageAnalysis(string mapServerName, string strNetName)
        {
            string st, err;
            var result = new Results<BlockageAnalysis>();
            result.getMe.Add(new CaseManageOper().BlockageAnalysis(mapServerName, strNetName, out st, out err));
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged flood-control check list, with paging converted through DBTool.ToInt and total
        /// copied out.
        /// </summary>
        public Results<FloodControlCheckInfo> GetFloodControlCheckList(string pageSize, string pageIndex, string dateFrom, string dateTo, string eventType, string eventInfo)
        {
            string st, err;
            int total;
            var result = new Results<FloodControlCheckInfo>();
            var list = new StatisticsManageOper().GetFloodControlCheckList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, eventType, eventInfo, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetFloodControlCheckList.
        /// </summary>
        public Results<string> ExportFloodControlCheckUrl(string dateFrom, string dateTo, string eventType, string eventInfo)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportFloodControlCheckUrl(dateFrom, dateTo, eventType, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged flood-risk list filtered by station and event info.
        /// </summary>
        public Results<FloodRiskDealInfo> GetFloodRiskDealList(string pageSize, string pageIndex, string dateFrom, string dateTo, string station, string eventInfo)
        {
            string st, err;
            int total;
            var result = new Results<FloodRiskDealInfo>();
            var list = new StatisticsManageOper().GetFloodRiskDealList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, station, eventInfo, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetFloodRiskDealList with the same date, station and info filters.
        /// </summary>
        public Results<string> ExportFloodRiskDealStatisticUrl(string dateFrom, string dateTo, string station, string eventInfo)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportFloodRiskDealStatisticUrl(dateFrom, dateTo, station, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Paged special tunnel task list. It has the same argument shape as
        /// GetFloodControlCheckList but calls a different operation and returns a different element
        /// type.
        /// </summary>
        public Results<SpecialTunnelTaskInfo> GetSpecialTunnelTaskList(string pageSize, string pageIndex, string dateFrom, string dateTo, string eventType, string eventInfo)
        {
            string st, err;
            int total;
            var result = new Results<SpecialTunnelTaskInfo>();
            var list = new StatisticsManageOper().GetSpecialTunnelTaskList(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), dateFrom, dateTo, eventType, eventInfo, out total, out st, out err);
            if (list != null) result.getMe = list;
            result.totalRcdNum = total;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Export counterpart of GetSpecialTunnelTaskList.
        /// </summary>
        public Results<string> ExportSpecialTunnelTaskUrl(string dateFrom, string dateTo, string eventType, string eventInfo)
        {
            string st, err;
            var result = new Results<string>();
            var list = new StatisticsManageOper().ExportSpecialTunnelTaskUrl(dateFrom, dateTo, eventType, eventInfo, out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// Takes no input. CaseManageOper does the work, and only its status pair is returned.
        /// </summary>
        public Status RefreshTable()
        {
            string st, err;
            new CaseManageOper().RefreshTable(out st, out err);
            return new Status { statusCode = st, errMsg = err };
        }

        /// <summary>
        /// The only call into FacilityMaintenanceStatiscOper. tableName is forwarded unchanged, and
        /// the result is reduced to the status pair.
        /// </summary>
        public Status UpdateStationByTable(string tableName)
        {
            string st, err;
            new FacilityMaintenanceStatiscOper().UpdateStationByTable(tableName, out st, out err);
            return new Status { statusCode = st, errMsg = err };
        }

    }
}
