/*
 * A WCF REST endpoint that derives from SOLDANIAEmergencyService and implements
 * IGHRQEmergencyREST, passing each working operation to a helper that does the job. Most
 * operations create a fresh MailManage, PatrolStatis, DispatchNotice, DepartUserOper or
 * CaseManageREST object per call and return its result unchanged. Check point edits go through the
 * instance the base class provides, and map file times come from a static call. Only GetInfoItem
 * and the two patrol department operations do work here: one reads an XML file, the others copy
 * the helper's results into this contract's result types. The class holds no fields, so concurrent
 * calls, which ConcurrencyMode.Multiple allows, share no state through it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.SOLDANIABusiness;
using TalreLia;
using TelnoDex;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// The gas emergency and business service (IGHRQEmergencyREST), which no part holds, written from its contract and the
    /// classes that do its jobs: the SMS address book, templates and sending (MailManage), the patrol statistics
    /// (PatrolStatis), the event notices (DispatchNotice), the map files' times (MapFileUpdate), the patrol check points
    /// through the plug-in Assembly.xml names for "SOLDANIAEmergency" (SOLDANIAEmergencyService, on the GIS server) and the
    /// equipment maintenance schedule (302's), the patrol departments and their people (179's). The other operations answer 501 Not Implemented: no file of the tree shows
    /// what they read or write (the emergency cases, patrol logs, plans, big users and alarms are on an entity model no
    /// part holds; the accident analyses' requests are built by no file).
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SOLDANIAEmergencyREST : SOLDANIAEmergencyService, IGHRQEmergencyREST
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>The text of the element named key under the root of the XML file given ("" when there is none), as MailManage reads its sources.</summary>
        public string GetInfoItem(string filePath, string key)
        {
            // Every failure ends in the catch below, including a missing file, unreadable XML or a
            // document without a root element. A caller therefore cannot tell a failed read from
            // an absent element, since both give "".
            try
            {
                // Element looks only at direct children of the root and takes the first match. For
                // example, with <r><a><b>x</b></a></r>, the key "b" finds nothing and returns "",
                // while the key "a" returns "x", because Value joins all text below the element.
                System.Xml.Linq.XElement element = System.Xml.Linq.XDocument.Load(filePath).Root.Element(key);
                return element == null ? "" : element.Value;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Both check point operations call InstanceSOLDANIAEmergency, which is inherited, and pass
        /// every argument through unchanged. The append form has no object id, and the edit form
        /// passes nOID to pick the existing feature to change.
        /// </summary>
        public RtnEditCheckPoint AppendCheckPoint(string mapServerName, string layerName, string fieldName, string fieldValue, double dx, double dy) => InstanceSOLDANIAEmergency()._AppendCheckPoint(mapServerName, layerName, fieldName, fieldValue, dx, dy);
        public RtnEditCheckPoint EditCheckPoint(string mapServerName, string layerName, string fieldName, string fieldValue, double dx, double dy, long nOID) => InstanceSOLDANIAEmergency()._EditCheckPoint(mapServerName, layerName, fieldName, fieldValue, dx, dy, nOID);
        /// <summary>
        /// A static call, so no helper object is created; the dictionary is returned exactly as
        /// MapFileUpdate builds it.
        /// </summary>
        public Dictionary<string, string> GetMapFileModifyTime() => MapFileUpdate.GetMapFileModifyTime();
        /// <summary>
        /// Each statistics call builds its own PatrolStatis, so two requests running at once never
        /// share a helper instance created here. The month strings go through unparsed; this method
        /// neither validates nor formats them.
        /// </summary>
        public PatrolStatisDataResult GetPatrolStatisData(string departID, string reportStartMonth, string reportEndMonth) => new PatrolStatis().GetPatrolStatisData(departID, reportStartMonth, reportEndMonth);
        public PatrolStatisDataResult GetDepartMonthStatisticsData(string departID, string reportMonth) => new PatrolStatis().GetDepartMonthStatisticsData(departID, reportMonth);
        public PatrolStatisDataResult GetDepartMonthStatisticsData2(string departID, string reportMonth) => new PatrolStatis().GetDepartMonthStatisticsData2(departID, reportMonth);
        public PatrolStatisDataResult GetDepartMonthStatisticsData2V1(string departID, string reportMonth) => new PatrolStatis().GetDepartMonthStatisticsData2V1(departID, reportMonth);
        /// <summary>
        /// DispatchNotice is created anew for each notice call. The case number CreateNoticeCase
        /// returns is what GetNoticeUserList and NoticeCase later take as caseNo, and NoticeCase
        /// also carries a second case number, caseNo2.
        /// </summary>
        public string CreateNoticeCase(string userID) => new DispatchNotice().CreateNoticeCase(userID);
        public TreeNodeSerializable GetNoticeUserList(string userID, string caseNo) => new DispatchNotice().GetNoticeUserList(userID, caseNo);
        public Rnt NoticeCase(string userID, string userTrueName, string caseNo, string caseNo2, string nextActiveID, string undertakeman) => new DispatchNotice().NoticeCase(userID, userTrueName, caseNo, caseNo2, nextActiveID, undertakeman);
        /// <summary>
        /// All address book, template and sending calls below create their own MailManage and pass
        /// their arguments on in the same order, except SendMailPost.
        /// </summary>
        public MailGroupResult GetMailGroupData() => new MailManage().GetMailGroupData();
        /// <summary>
        /// The POST form takes the phones as a list and turns it into the comma-separated string
        /// that the GET form receives directly. For example, ["a","b"] becomes "a,b", and a null
        /// list becomes "". It also moves type after the phone string to match
        /// MailManage.SendMail's argument order.
        /// </summary>
        public Rnt SendMailPost(string content, string type, List<string> phones) => new MailManage().SendMail(content, phones == null ? "" : string.Join(",", phones), type);
        public Rnt SendMail(string content, string phones, string type) => new MailManage().SendMail(content, phones, type);
        public Rnt deleteUser(string userID) => new MailManage().deleteUser(userID);
        public Rnt clearGroupUser(string groupID) => new MailManage().clearGroupUser(groupID);
        public Rnt deleteGroup(string groupID) => new MailManage().deleteGroup(groupID);
        /// <summary>
        /// Adding a group returns an int straight from MailManage rather than an Rnt; addMailUser
        /// and addGasMailTemplate work the same way.
        /// </summary>
        public int addMailGroup(string groupName) => new MailManage().addMailGroup(groupName);
        public Rnt editMailGroup(string groupID, string groupName) => new MailManage().editMailGroup(groupID, groupName);
        /// <summary>
        /// The request body stream is passed on unread, so MailManage alone reads and decodes it.
        /// The same holds for every Stream operation in this class.
        /// </summary>
        public int addMailUser(Stream stream) => new MailManage().addMailUser(stream);
        public Rnt editMailUser(Stream stream) => new MailManage().editMailUser(stream);
        public GasTemplateResult GetGasTemplate() => new MailManage().GetGasTemplate();
        public GasTemplateResult GetUsingGasTemplate() => new MailManage().GetUsingGasTemplate();
        public Rnt DeleteGasTemplate(string templateID) => new MailManage().DeleteGasTemplate(templateID);
        public int addGasMailTemplate(Stream stream) => new MailManage().addGasMailTemplate(stream);
        /// <summary>
        /// Returns a raw WCF Message built by MailManage, so this operation's response body is not
        /// serialized by the contract's result types.
        /// </summary>
        public System.ServiceModel.Channels.Message editGasMailTemplate(Stream stream) => new MailManage().editGasMailTemplate(stream);
        public UserAdressListResult GetUserXqList() => new MailManage().GetUserXqList();
        public UserAdressListResult GetUserChListByXq(string xq) => new MailManage().GetUserChListByXq(xq);
        public UserAdressListResult GetUserDyListByCh(string xq, string ch) => new MailManage().GetUserDyListByCh(xq, ch);
        public Rnt SendGasMailByTemplate(Stream stream) => new MailManage().SendGasMailByTemplate(stream);
        /// <summary>
        /// PageSize, PageIndex, Status and the date strings are forwarded as given; MailManage
        /// applies any paging and filtering.
        /// </summary>
        public ResultSendNoteDataTable GetSendMailDetailResult(int PageSize, int PageIndex, string Mobile, string BDate, string EDate, int Status, string type) => new MailManage().GetSendMailDetailResult(PageSize, PageIndex, Mobile, BDate, EDate, Status, type);
        /// <summary>
        /// The export takes the same filters as the detail query, minus the page size and index.
        /// </summary>
        public ResultFlowData<string> ExportMailDetail(string Mobile, string BDate, string EDate, int Status, string type) => new MailManage().ExportMailDetail(Mobile, BDate, EDate, Status, type);
        public Rnt ReSendMail(Stream stream) => new MailManage().ReSendMail(stream);
        public UserAdressListResult GetUserShList(Stream stream) => new MailManage().GetUserShList(stream);
        public Rnt SendGasNoticeMail(Stream stream) => new MailManage().SendGasNoticeMail(stream);
        /// <summary>
        /// Forwards to a new TelnoDex.CaseManageREST object. All the paging and filter strings stay
        /// strings here; none is parsed or checked in this class.
        /// </summary>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string material, string caliber, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter) => new TelnoDex.CaseManageREST().GetEquipmentMaintenanceScheduleList(userID, pageSize, pageIndex, sortFields, direction, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo, typeValve, filter);

        public AccidentForGasResult SquibAnalysisSimple(string mapServerName, string geometry, string type, string mapExtent, string imageDisplay, string tolerance) => throw Pending();
        public AccidentForGasResult SquibAnalysis(string mapServerName, string layers, string geometryType, string geometry, string mapExtent, string imageDisplay, Int32 tolerance, Int32 sr, string valveNods, string type) => throw Pending();
        public AccidentForGasResult SquibAnalysis2(string mapServerName, string layers, string geometryType, string geometry, string mapExtent, string imageDisplay, Int32 tolerance, Int32 sr, string valveNods, string type) => throw Pending();
        public UserIdResult QueryEffectUserIds(string StandpipeNos, string GisField) => throw Pending();
        public UserIdResult QueryEffectUserIdsPost(Stream stream) => throw Pending();
        public QueryUserResult QueryEffectUserInfo(string UserIds) => throw Pending();
        public QueryUserResult QueryEffectUserInfoPost(Stream stream) => throw Pending();
        public HistoryCaseInfoResult GetHistoryCaseInfo(string QueryFields, string OrderField, string TimeField, string startDate, string endDate) => throw Pending();
        public HistoryCaseInfoResult GetGWBHistoryCaseInfo(string QueryFields, string TimeField, string startDate, string endDate, string depart, string userID) => throw Pending();
        public HistoryCaseInfoResult GetGWBHistoryCaseInfoV2(string startDate, string endDate, string depart, string userID) => throw Pending();
        public DepartUserListResult GetUserListByDepartName(string departName) => throw Pending();
        public Rnt HotlineReportAndHandOver(HotlineReportEvent hotlineEvent, string userID, string flowName, string nextStepName) => throw Pending();
        public Rnt TemporaryReportAndHandOver(TemporaryReportEvent temporaryEvent, string userID, string flowName, string nextStepName) => throw Pending();
        public ResultFlowDataTable FetchDoingCaseList1(int userID, string eventSource, string start, string end, int pageSize, int pageIndex) => throw Pending();
        public ResultFlowDataTable FetchOverViewCaseList(int userID, string key, string start, string end, int pageSize, int pageIndex) => throw Pending();
        public ResultDataTable FetchYJDoingCaseList(int userID) => throw Pending();
        public ResultFlowDataTable FetchDoneCaseList1(int userID, string eventSource, string start, string end, int pageSize, int pageIndex) => throw Pending();
        public ResultFlowDataTable FetchAssessLookCaseList(string eventSource, string start, string end, int pageSize, int pageIndex) => throw Pending();
        public EventCaseDetailResult GetGDDetailByCaseNo(string caseNo) => throw Pending();
        public FeedBackListResult GetFeedBackListByCaseNo(string caseNo) => throw Pending();
        public FeedBackListResult GetRealTimeFeedBackList() => throw Pending();
        public Rnt ReadFeedBackByID(string ID) => throw Pending();
        public ResultFlowDataTable FetchCaseProcedure1(string caseNo) => throw Pending();
        public Rnt EditCaseAccidentLevel(string caseNo, string level) => throw Pending();
        public Rnt CaseSumUp(CaseSumUpData sumUpData) => throw Pending();
        public CaseSumUpDataResult GetSumUpDataByCaseNo(string caseNo) => throw Pending();
        public Rnt LaunchEmergency(string caseNo, string flowName, string stepName, string trueName) => throw Pending();
        public Rnt LaunchPlan(string caseNo, string flowName, string stepName, string planName, string trueName) => throw Pending();
        public CaseEmergencyRecordList GetYJCaseOperateList() => throw Pending();
        public Rnt CloseCaseEmergency(string caseNo, string userID, string userName) => throw Pending();
        /// <summary>The patrol departments: 179's (the flow's departments of kind 1, whose 机构ID the patrol statistics take as departID).</summary>
        public DepartListResult GetPatrolDeparts()
        {
            // The helper returns its own DepartListResult type, so its departments are copied one
            // by one into this contract's DepartListResult rather than returned directly.
            MapgisCity_BRITENIX_Product.DepartListResult departs = new MapgisCity_BRITENIX_Product.DepartUserOper().GetPatrolDeparts();
            // The success flag and message are copied first, so a failed lookup still reports the
            // helper's own IsSuccess and Msg.
            DepartListResult result = new DepartListResult { IsSuccess = departs.IsSuccess, Msg = departs.Msg };
            // Only ID, NAME, TYPE and CODE are carried over for each department, and ForEach keeps
            // the helper's order in the result list.
            departs.DepartList.ForEach(d => result.DepartList.Add(new DepartmentData { ID = d.ID, NAME = d.NAME, TYPE = d.TYPE, CODE = d.CODE }));
            return result;
        }
        public DepartUserListResult GetConfigDepartUsers() => throw Pending();
        /// <summary>A patrol department's people: 179's (its users by FLOW_USER_ROLE, as the patrol statistics read them).</summary>
        public DepartUserListResult GetPatrolUserListByDepartID(string departID)
        {
            // A new DepartUserOper is created for each call, and departID is passed through
            // without any check in this class.
            MapgisCity_BRITENIX_Product.DepartUserListResult users = new MapgisCity_BRITENIX_Product.DepartUserOper().GetPatrolUserListByDepartID(departID);
            // Unlike the department list, the user list is not copied: the same list object the
            // helper returned is placed in the new result. Only the wrapper type changes, along
            // with its IsSuccess and Msg.
            return new DepartUserListResult { IsSuccess = users.IsSuccess, Msg = users.Msg, DepartUserList = users.DepartUserList };
        }
        public PatrolDailyDataResult GetPatrolDaily(string dailyType, string userID, string date) => throw Pending();
        public PatrolDailyDataResult GetPatrolDailyV1(string dailyType, string userID, string date) => throw Pending();
        public Rnt AddCheckPointAndPlan(string userID, string userName, string areaID, string mapServerName, string layerName, string fieldName, string fieldValue, double dx, double dy) => throw Pending();
        public Rnt GasAutoDispatchPlan() => throw Pending();
        public GasPlanDataResult GetGasPatrolPlanByID(string planID) => throw Pending();
        public Rnt EditGasPatrolPlan(GasPlanData planData) => throw Pending();
        public Rnt AddGasPatrolPlans(List<GasPlanData> planDataList) => throw Pending();
        public Rnt AutoPatrolStatistics(string statisMonth) => throw Pending();
        public Rnt AutoPatrolStatisticsV1(string statisMonth) => throw Pending();
        public Rnt EditDepartMonthStatisticsData(string departID, PatrolStatisDataResult obj) => throw Pending();
        public Rnt EditDepartMonthStatisticsDataV1(string departID, PatrolStatisDataResult obj) => throw Pending();
        public PhoneSoftRecordResult GetPhoneSoftRecord(string phoneAppName) => throw Pending();
        public ResultDataTable FetchTZDoingCaseList(int userID) => throw Pending();
        public ResultDataTable FetchTZDoneCaseList(int userID) => throw Pending();
        public Rnt FinishNoticeCases() => throw Pending();
        public ResultFlowDataTable QueryReadRecordByCaseNo(string caseNo) => throw Pending();
        public Rnt SendMailByDoingTable(string flowIDs) => throw Pending();
        public Rnt SendSYMailByDeviceTask() => throw Pending();
        public Rnt SendZRMailByDeviceTask() => throw Pending();
        public Rnt MYTYQRealTimeAlarm() => throw Pending();
        public Rnt SendMYTYQAlarmMail() => throw Pending();
        public DepartUserListResult GetFMDepartUsers() => throw Pending();
        public DepartUserListResult GetTYDepartUsers() => throw Pending();
        public ResultBigUser GetBigUserWithPage(string keyWord, int startRcd, int endRcd) => throw Pending();
        public ReasultIBMCustomerRealTimeData PageQueryIBMCustomerRealTimeData(string keyWord, int startRcd, int endRcd) => throw Pending();
        public List<IBMCustomerRealTimeData> QueryIBMCustomerRealTimeDataBySiteIDs(string siteids) => throw Pending();
        public ResultFlowData<SafePerson> GetSafePersonPosition() => throw Pending();
        public MaterialaAndCaliber GetFMCondition() => throw Pending();
    }
}
