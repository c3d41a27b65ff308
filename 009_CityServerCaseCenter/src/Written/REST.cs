// The case centre's service class, which no file held, written from its contract (IREST.cs): each operation
// hands on to the part's own classes that do its job (the trace fences, the patrol plan points and arrivals,
// the case states, the imports, the ledger accounts, the life cycle configurations, the public messages, the
// cases sent back, the sign-in by SMS and by picture code), to the jobs written from its tables (CaseCenterOper:
// a plan's arrival radii, the copies of a case, a case's step, one field of a record, the maintenance tasks by
// area), or to the sibling part that holds the same job (041's first-level areas, 043's sub-departments, 064's
// user role migration, 076's field values); the others answer 501, as no file holds their data layer nor
// names the tables or outside requests they use (README).
using CityServer.CaseCenter.DAL;
using CityServer.CaseCenter.Model;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.CaseCenter
{
    /// <summary>
    /// Each operation takes one of three forms. Some hand the call straight to a helper class.
    /// Others collect a list plus a code and message through out parameters and wrap them with
    /// ToResults or ToStatus. The rest throw Pending. No instance fields are kept, and helpers are
    /// created per call, so nothing is shared between concurrent calls that
    /// ConcurrencyMode.Multiple may run on this one instance.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class REST : IREST
    {
        /// <summary>
        /// Each stub throws this rather than returning it, so WCF ends the request with HTTP 501
        /// and no body of the operation's own type.
        /// </summary>
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// Success is decided by the message alone: a blank errMsg always gives "0000", whatever
        /// code the helper set.
        /// </summary>
        private static Status ToStatus(string statusCode, string errMsg)
        {
            Status status = new Status();
            // Worked cases: ("0000", "") gives "0000"; ("2001", null) gives "0000"; ("0000",
            // "timeout") gives "1000"; ("", "timeout") gives "1000"; ("2001", "locked") keeps
            // "2001".
            status.statusCode = string.IsNullOrWhiteSpace(errMsg) ? "0000" : (statusCode == "0000" || string.IsNullOrWhiteSpace(statusCode) ? "1000" : statusCode);
            // A null message becomes an empty string, so clients always get a string field.
            status.errMsg = errMsg ?? "";
            return status;
        }

        /// <summary>
        /// Wraps a helper's list and out values into one reply. A null list gives an empty getMe
        /// rather than a null one. The result relies on Results&lt;T&gt; creating getMe itself, as
        /// AddRange is called on it directly.
        /// </summary>
        private static Results<T> ToResults<T>(IEnumerable<T> list, string statusCode, string errMsg)
        {
            Results<T> results = new Results<T>();
            results.say = ToStatus(statusCode, errMsg);
            if (list != null)
            {
                results.getMe.AddRange(list);
            }
            // The count is the number of items in this reply. The paged operations below overwrite
            // it with the total their query reports.
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        /// <summary>
        /// Returns an empty string whatever the state of the service.
        /// </summary>
        public string test()
        {
            return "";
        }

        /// <summary>
        /// Only a failed removal sets a status (code 1000). On success, nothing is added to getMe
        /// and say is left as Results&lt;string&gt; builds it.
        /// </summary>
        public Results<string> RemoveRedisCache(string key)
        {
            Results<string> results = new Results<string>();
            if (!CityServer.Lawer.Redis.Cache.Remove(key))
            {
                results.say = ToStatus("1000", "缓存不存在或删除失败");
            }
            return results;
        }

        /// <summary>
        /// The configuration string goes to the data layer unchanged and its text is returned as
        /// is.
        /// </summary>
        public string IISGeomTransReverse(string config)
        {
            return IISGeomTransDal.IISGeomTransReverse(config);
        }

        /// <summary>
        /// Stubs answering 501; the same holds for every one-line method below whose body is throw
        /// Pending().
        /// </summary>
        public string IISGisPosSetXyPoints(string mapServiceName) { throw Pending(); }
        public Status TaskAdvancedSet(List<TaskAdvanced> TaskAdvanced)
        {
            // The list is handed over whole, and the helper's Status is returned without passing
            // through ToStatus.
            return CaseCenterOper.TaskAdvancedSet(TaskAdvanced);
        }

        public Results<GetTaskAdvanced> GetTaskAdvancedSet(int planId)
        {
            // Reads back the arrival settings that TaskAdvancedSet stores for a plan, already
            // wrapped as Results by the helper.
            return CaseCenterOper.GetTaskAdvancedSet(planId);
        }

        /// <summary>
        /// From here to getCompangName every operation is a stub answering 501.
        /// </summary>
        public Results<Maintainance> GetMaintainanceData(string startDate, string endDate) { throw Pending(); }
        public Results<OnlineService> GetOnlineServiceData(string startDate, string endDate) { throw Pending(); }
        public Results<Overview> GetOverviewData() { throw Pending(); }
        public Results<Billboard> GetBillboardData() { throw Pending(); }
        public Results<PublicOpinion> GetPublicOpinion() { throw Pending(); }
        public Results<WaterSupply> GetWaterSupplyData(string startDate, string endDate) { throw Pending(); }
        public Status caseReport(List<CaseService> caseServices) { throw Pending(); }
        public Results<CaseInfoList> getCaseInfo(string scanAll, string caseLog, string dealPerson, int pageIndex, int pageSize, string companyName, string dateFrom, string dateTo, string caseState, string queryInfo, string timeType, string sort, string isManager, string caseReport, string site) { throw Pending(); }
        public Status caseRevoke(int id, string operState) { throw Pending(); }
        public Status sendMessage(List<CaseMessageList> caseMessageList) { throw Pending(); }
        public Results<CaseMessageList> getConsultationInfos(string caseNumber, string isManager) { throw Pending(); }
        public Status setInfosIsRead(string caseNumber, string idArrs) { throw Pending(); }
        public Status dealCase(string caseNumber, string finishTime, string feedbackInfo, string dealPerson, string caseState, string accepter) { throw Pending(); }
        public string getCompangName() { throw Pending(); }
        public Results<RoleName> getUsersByRoleName(string roleName)
        {
            // The helper builds the whole Results reply, so its codes are not remapped by
            // ToStatus.
            return CaseCenterOper.GetUsersByRoleName(roleName);
        }

        public Results<TransforInfo> getTransforInfo(string caseNumber) { throw Pending(); }
        public Results<DurationInfo> DurationStatistics(string pageSize, string pageIndex, string flowName, string dateFrom, string dateTo) { throw Pending(); }
        public Results<RecordInfo> getHistoryRecord(string layerName, string gisNumber) { throw Pending(); }
        public Results<RecordInfo> getFeedbackRecord(string layerName, string gisNumber) { throw Pending(); }
        public Results<MaintainceTask> TotalMaintanceTotalTask(string bizName, string oneLevelAreaName, string startDate, string endDate)
        {
            // Shares CaseCenterOper.TotalTasks with TotalTaskStatistics. This form passes no area
            // name and false as the last flag; the other passes its area name and true.
            return CaseCenterOper.TotalTasks(bizName, oneLevelAreaName, null, startDate, endDate, false);
        }

        public Results<string> FetchOneLevelAreas(string bizName)
        {
            // A new instance of the sibling part's REST class is built for each call, and its
            // reply is returned unchanged.
            return new CityServer.RenmeVex.REST().FetchOneLevelAreas(bizName);
        }

        public Results<MaintainceTask> TotalTaskStatistics(string bizName, string oneLevelAreaName, string areaName, string startDate, string endDate)
        {
            // Same query as TotalMaintanceTotalTask, narrowed by areaName and run with the flag
            // set to true.
            return CaseCenterOper.TotalTasks(bizName, oneLevelAreaName, areaName, startDate, endDate, true);
        }

        public Status checklistPlanGenerate(ChoiceScheduleTask data) { throw Pending(); }
        public Status addCopyGiveRecord(CcInfo ccInfo)
        {
            // The copy record is passed whole and the helper's Status is returned directly.
            return CaseCenterOper.AddCopyGiveRecord(ccInfo);
        }

        public Status DelMonthBeforeFile(string file, string startTime, string endTime) { throw Pending(); }

        public string StopTraceFence()
        {
            // A static call with no arguments; it returns the helper's text as the reply body.
            return TraceFenceOper.StopTraceFence();
        }

        public Results<TraceFence> GetUserTaskFence(int userId)
        {
            string statusCode, errMsg;
            // The pattern used by most list operations: the helper fills statusCode and errMsg,
            // and ToResults maps them. A list returned with a blank errMsg therefore always
            // reports "0000".
            List<TraceFence> list = new TraceFenceOper().GetUserTaskFence(userId, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        /// <summary>
        /// Wraps a single count as a one-item list. If the helper throws, getMe stays empty and the
        /// exception's message becomes a 1000 status, so the fault never reaches WCF.
        /// </summary>
        public Results<int> InFenceDailyStatistic(string statDate)
        {
            Results<int> results = new Results<int>();
            try
            {
                results.getMe.Add(TraceFenceOper.inFenceDailyStatistic(statDate));
            }
            catch (Exception ex)
            {
                results.say = ToStatus("1000", ex.Message);
            }
            return results;
        }

        public Results<MapGISCitySvr_Patrol_Standard.Entity.PlanPointInfo> ExportList(string filePath)
        {
            string statusCode, errMsg;
            // A new PatrolOper is built per call; the file path goes to it unchanged.
            var list = new PatrolOper().ExportList(filePath, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public Results<Regioninfo> GetRegioninfo(string caseNo, string startTime, string endTime) { throw Pending(); }
        public Status UpdateTableFieldValue(string tableName, string fieldName, string fieldValue, string id)
        {
            // Table name, field name, value and record id are all passed through as strings; the
            // helper's Status is returned directly.
            return CaseCenterOper.UpdateTableFieldValue(tableName, fieldName, fieldValue, id);
        }


        public string FixPatrolTask()
        {
            // Static call with no input; the helper's text is the reply.
            return PatrolOper.FixPatrolTask();
        }

        public Results<string> GetFeedbackTableList(string bizName, string key, string caseNo, string projectNo, string type) { throw Pending(); }
        public Results<string> GetRecordsFromTables(string showFields, string tableNames, string key, string value, string sortFields)
        {
            // Field lists, table names and sort fields are passed on as the caller wrote them; the
            // helper builds the Results.
            return CaseCenterOper.GetRecordsFromTables(showFields, tableNames, key, value, sortFields);
        }


        public string UpdateCaseState()
        {
            // Static call with no input; the helper's text is the reply.
            return CaseOper.UpdateCaseState();
        }

        public Results<string> ImportEquipmentMaintenanceScheduleList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string filePath)
        {
            string statusCode, errMsg;
            // Note the helper's own spelling, ImportEquipmentMainTenancePlanList; the returned
            // strings become getMe through ToResults.
            List<string> list = new ImportOper().ImportEquipmentMainTenancePlanList(userID, bizName, dateFrom, dateTo, station, area, filePath, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public Results<string> ImportDmaList(string filePath, string parentID, string station, string areaType, string businessType)
        {
            string statusCode, errMsg;
            // Same import pattern: each returned string is one item, and the count is the list
            // length.
            List<string> list = new ImportOper().ImportDmaList(filePath, parentID, station, areaType, businessType, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public string UpdateAreaPipeInfo(string layerName, string curDay)
        {
            // Layer name and day are passed as given; the helper's text is the reply.
            return PatrolOper.UpdateAreaPipeInfo(layerName, curDay);
        }

        public string UpdateLeakPipeCoverRate(string layerName, string curDay)
        {
            return PatrolOper.UpdateLeakPipeCoverRate(layerName, curDay);
        }

        public string UpdateTableFieldConfig()
        {
            // Static call with no input; the helper's text is the reply.
            return DbUpdateOper.UpdateTableFieldConfig();
        }

        public Results<MaintenanceNotification> GetMaintenanceNotification(string type, string status) { throw Pending(); }
        public Results<CaseHandleTimeInfo> CaseHandleTimeStatistics(string pageSize, string pageIndex, string flowName, string dateFrom, string dateTo, string caseInfo, string sortFields, string direction) { throw Pending(); }
        public Results<string> ExportHandleTimeStatistics(string pageSize, string pageIndex, string flowName, string dateFrom, string dateTo, string caseInfo, string sortFields, string direction) { throw Pending(); }

        public Results<PatrolArriveModel> GetTaskArriveInfo(string type, string time)
        {
            string statusCode, errMsg;
            // A new PatrolOper per call; its list and out values go through ToResults.
            List<PatrolArriveModel> list = new PatrolOper().GetTaskArriveInfo(type, time, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public Results<PatrolDetailsModel> GetUserWorkDetails(string userID, string time)
        {
            string statusCode, errMsg;
            List<PatrolDetailsModel> list = new PatrolOper().GetUserWorkDetails(userID, time, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public Results<string> GetUserNamesByStation(string userId, string station)
        {
            // The helper returns a finished Results, so no remapping is done here.
            return UserOper.GetUserNamesByStation(userId, station);
        }

        public Results<PublicMessageInfoModel> GetPublicMessageListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string department, string reporter, string info, string dateFrom, string dateTo)
        {
            int totalNum;
            string statusCode, errMsg;
            // The page size and index arrive as strings and are converted by DBTool.ToInt before
            // the query runs.
            List<PublicMessageInfoModel> list = new HomePageOper().GetPublicMessageListWithPaging(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, department, reporter, info, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            Results<PublicMessageInfoModel> results = ToResults(list, statusCode, errMsg);
            // Replaces the item count set by ToResults with the total that the query reports
            // through totalNum.
            results.totalRcdNum = totalNum;
            return results;
        }

        public Results<RoleAndPeopleModal> getRoleList(string sys)
        {
            // Both role and function lists come ready-wrapped from CaseCenterOper for the given
            // system name.
            return CaseCenterOper.GetRoleList(sys);
        }

        public Results<FunctionModal> getFunctionList(string sys)
        {
            return CaseCenterOper.GetFunctionList(sys);
        }

        public string GetMenuByRole(string proID) { throw Pending(); }
        public Results<string> GetAllSystem()
        {
            return CaseCenterOper.GetAllSystem();
        }


        public Results<string> AccountExport(string accountName)
        {
            string statusCode, errMsg;
            // The export yields one file path, not a list, and any failure is reported through the
            // out values.
            string file = AccountOper.ExportAccontModal(accountName, out statusCode, out errMsg);
            // A null or empty path gives an empty getMe and a count of 0; otherwise the path is
            // the single item.
            return ToResults(string.IsNullOrEmpty(file) ? null : new[] { file }, statusCode, errMsg);
        }

        public Status AccountImport(string accountName, string filePath)
        {
            string statusCode, errMsg;
            // Only the out values are used, and they are mapped to a Status by ToStatus.
            AccountOper.AccountImport(accountName, filePath, out statusCode, out errMsg);
            return ToStatus(statusCode, errMsg);
        }

        public Status InsertHoliday() { throw Pending(); }
        public Status PlaneCoordinateTransformation(string tableName, string xField, string yField, string dbCon, string idName) { throw Pending(); }

        public Results<EmentRepairInfo> GetEmentRepairInfo(string RepairNum)
        {
            string statusCode, errMsg;
            // A new EmentRepairOper per call; the repair number is passed as given.
            List<EmentRepairInfo> list = new EmentRepairOper().GetEmentRepairInfo(RepairNum, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public string AddUserToMap(string id, string userList)
        {
            // Both the id and the user list are passed as strings; the helper's text is the reply.
            return CaseCenterOper.AddUserToMap(id, userList);
        }

        public List<KeyValue> GetTransParams() { throw Pending(); }
        public List<KeyValue> GetBDCityName(string fileName) { throw Pending(); }
        public Status ChangeToken(string code, string username, string token) { throw Pending(); }
        public string CreateQrcode() { throw Pending(); }
        public string AfterSaoMa(string code) { throw Pending(); }
        public string CheckQrcodeStatus(string code) { throw Pending(); }
        public string CancelLogin(string code) { throw Pending(); }
        public string QueryTaskState(string projName) { throw Pending(); }
        public string AddTaskInfo(string projName) { throw Pending(); }
        public string UpdateTaskInfo(string projName, string taskState) { throw Pending(); }
        public string DelTaskInfo(string projName) { throw Pending(); }
        public string RefreshPatrolerState() { throw Pending(); }

        public string UserRoleDataMigrate(string oldDb, string newDb)
        {
            // Builds the sibling part's UserRoleOper for each call and returns its text unchanged.
            return new CityServer.OMSNew.DAL.UserRoleOper().UserRoleDataMigrate(oldDb, newDb);
        }

        public string UpdateCaseFlowSataeTableForNodeName()
        {
            // Static call with no input; the helper's text is the reply.
            return CaseCenterOper.UpdateCaseFlowStateNodeName();
        }


        public Results<DeviceLifecycleModel> GetDeviceLifecycleByGisCode(string gisCode)
        {
            string statusCode, errMsg;
            // A static helper that fills the same out pair as the instance helpers, wrapped by
            // ToResults.
            List<DeviceLifecycleModel> list = CaseOper.GetDeviceLifecycleByGisCode(gisCode, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public Status SyncDeviceLifecycle() { throw Pending(); }

        public Results<string> ImportArea(string filePath, string parentID, string userID, string userName, string businessType, string isShowThree, string type)
        {
            string statusCode, errMsg;
            // The import takes seven strings as given, and each returned string becomes one item.
            List<string> list = new ImportOper().ImportArea(filePath, parentID, userID, userName, businessType, isShowThree, type, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public string UpdateLandHistoryData(string year) { throw Pending(); }
        public string GetWxAppletOpenid(string js_code)
        {
            // Each PlatformOper operation below is a static pass-through whose reply is returned
            // unchanged.
            return PlatformOper.GetWxAppletOpenid(js_code);
        }

        public string GetDdAppletOpenid(string appkey, string secret, string js_code)
        {
            return PlatformOper.GetDdAppletOpenid(appkey, secret, js_code);
        }

        public string BindAppletOpenid(string username, string openid, string type)
        {
            return PlatformOper.BindAppletOpenid(username, openid, type);
        }

        public string OpenidGetToken(string openid, string type)
        {
            return PlatformOper.OpenidGetToken(openid, type);
        }

        public MinAppConfig GetDdSignature(string appkey, string secret, string url, string agentId, string corpId)
        {
            return PlatformOper.GetDdSignature(appkey, secret, url, agentId, corpId);
        }

        public string GetQywqID(string corpid, string secret, string code)
        {
            return PlatformOper.GetQywqID(corpid, secret, code);
        }

        public MinAppConfig GetQywxSignature(string secret, string url, string agentId, string corpId)
        {
            return PlatformOper.GetQywxSignature(secret, url, agentId, corpId);
        }

        public Results<UserList> GetQywxUserList(string secret, string corpId)
        {
            return PlatformOper.GetQywxUserList(secret, corpId);
        }

        public Results<UserList> GetDdUserList(string appkey, string secret)
        {
            return PlatformOper.GetDdUserList(appkey, secret);
        }

        public string PhoneMessageLogin(string phone, string code)
        {
            // Phone and code go to CaseCenterOper, whose text is the reply.
            return CaseCenterOper.PhoneMessageLogin(phone, code);
        }


        public string SendMessageByUserName(string loginName)
        {
            // A new LoginOper is built for each call.
            return new LoginOper().SendMessageByUserName(loginName);
        }

        public Message DoubleCheckLogin(string username, string password, string client, string referer, string ip, string expiration, string callback, string skipMenuTest, string keyID, string code)
        {
            // LoginOper takes its arguments in a different order from this contract: expiration,
            // code and keyID come before client and referer.
            return new LoginOper().DoubleCheckLogin(username, password, expiration, code, keyID, client, referer);
        }

        public Message DoubleCheckLoginPOST(DoubleCheckModal data)
        {
            // The POST form reads the same fields from the DoubleCheckModal body and passes them
            // in the same order as the GET form.
            return new LoginOper().DoubleCheckLogin(data.username, data.password, data.expiration, data.code, data.keyID, data.client, data.referer);
        }

        public List<string> CaculateOutWorkTime(string filePath, string month, string userName)
        {
            // The helper's list is returned bare, with no Status wrapper.
            return new WorkTimeOper().CaculateOutWorkTime(filePath, month, userName);
        }

        public VerificationCodeModal GetVerificationCode()
        {
            return new LoginOper().GetVerificationCode();
        }

        public Message VerificationCodeCheckLogin(string username, string password, string client, string referer, string ip, string expiration, string callback, string skipMenuTest, string keyID, string code, string key, string rsaUser)
        {
            // Same argument order as DoubleCheckLogin, with key and rsaUser added at the end.
            return new LoginOper().VerificationCodeCheckLogin(username, password, expiration, code, keyID, client, referer, key, rsaUser);
        }

        public Results<KeyPointModal> ExportKeyPointList(string filePath)
        {
            string statusCode, errMsg;
            // A new PatrolOper per call; its list goes through ToResults.
            List<KeyPointModal> list = new PatrolOper().ExportKeyPointList(filePath, out statusCode, out errMsg);
            return ToResults(list, statusCode, errMsg);
        }

        public Results<string> GetTableFieldData(string table, string field)
        {
            // Handed to the sibling part's BiddingOper, built per call, whose Results is returned
            // unchanged.
            return new CityServer.IxreDex.DAL.BiddingOper().GetTableFieldData(table, field);
        }

        public TreeNodeSerializable GetRoleManData(string role) { throw Pending(); }

        public List<string> GetSonDepartment(string name)
        {
            // The sibling part's ProManageOper gives the department names as a bare list.
            return new CityServer.FenlaVo.ProManageOper().GetSonDepartment(name);
        }

        public string ArrivePointByID(string id, string userId, string arriveMan, string location, string accuracy)
        {
            // The point id, user, location and accuracy are passed as strings to a new PatrolOper.
            return new PatrolOper().ArrivePointByID(id, userId, arriveMan, location, accuracy);
        }

        public string SetUserOnline(string userId, string position) { throw Pending(); }
        public string ReviewOverViewCase(string eventNo, string caseNo, string nodeName, string caseNos) { throw Pending(); }

        /// <summary>
        /// 案件回退：逗号分隔的各案件退回到所给节点，返回各案件的结果（空为成功）
        /// </summary>
        public string CaseBackCase(string caseNos, string nodeName, string opinion)
        {
            // One CaseDrawBackOper is reused for every case in the list.
            CaseDrawBackOper oper = new CaseDrawBackOper();
            // Example: "A1,,B2" gives calls for A1 and then B2. If A1 returns "" and B2 returns
            // "locked", the reply is "locked". A null caseNos makes no calls and returns "".
            return string.Join(";", (caseNos ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(caseNo => oper.CaseDrawBack(caseNo.Trim(), nodeName, opinion)).Where(r => !string.IsNullOrEmpty(r)));
        }

        public Results<CaseDrawBackListModal> GetCaseOverViewListForDrawBack(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string station, string eventState, string eventInfo, string reporDateFrom, string reporDateTo, string flowName, string caseState)
        {
            int num;
            string errMsg;
            List<CaseDrawBackListModal> list = new CaseDrawBackOper().GetCaseOverViewListForDrawBack(pageSize, pageIndex, sortFields, direction, sysType, eventType, businessType, station, eventState, eventInfo, reporDateFrom, reporDateTo, flowName, caseState, out num, out errMsg);
            // An empty code is passed, so the status is "0000" when errMsg is blank and "1000"
            // otherwise.
            Results<CaseDrawBackListModal> results = ToResults(list, "", errMsg);
            // As with the public messages, the count is the total the query reports, not the
            // length of getMe.
            results.totalRcdNum = num;
            return results;
        }

        public string UnBindAppletOpenid(string userId, string type)
        {
            return PlatformOper.UnBindAppletOpenid(userId, type);
        }


        public Results<LayerConfig> GetLayerConfigs(string name)
        {
            // The layer configuration operations use static EmentLifeCycleOper members, and the
            // life cycle ones below build an instance; each reply is the helper's own.
            return EmentLifeCycleOper.GetLayerConfigs(name);
        }

        public Status AddLayerConfig(LayerConfig config)
        {
            return EmentLifeCycleOper.AddLayerConfig(config);
        }

        public Status UpdateLayerConfig(LayerConfig config)
        {
            return EmentLifeCycleOper.UpdateLayerConfig(config);
        }

        public Status DelLayerConfigs(string Id)
        {
            return EmentLifeCycleOper.DelLayerConfigs(Id);
        }

        public Message CM_Event_LoadLifeCycleTable()
        {
            return new EmentLifeCycleOper().CM_Event_LoadLifeCycleTable();
        }

        public Results<LifeCycleModel> GetLifeCycleOfValve(string No, string layerName)
        {
            return new EmentLifeCycleOper().GetLifeCycleOfValve(No, layerName);
        }

        public Results<string> GetHistroyOfValve(string No, string layerName, string type)
        {
            return new EmentLifeCycleOper().GetHistroyOfValve(No, layerName, type);
        }

        public Status AutofillInspection(bool isAll)
        {
            // The isAll flag is passed straight to the helper, and its Status is returned
            // directly.
            return new EmentLifeCycleOper().AutofillInspection(isAll);
        }
    }
}
