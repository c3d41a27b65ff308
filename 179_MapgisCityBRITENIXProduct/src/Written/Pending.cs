/*
 * Gives the service classes of this product their members, most of which throw the
 * WebFaultException from Pending179.Of, so a web call that reaches them ends with HTTP status 501
 * and never returns a value or sets its out parameters. Three members of EventManageOperV2
 * delegate instead. EditCaseInfo copies five fields into a first-form CaseItem for
 * MapgisCity_ELRINIX.EventManageOper. LaunchWXFlow forwards to CaseManageSelveLia.LaunchWXFlow.
 * SaveCaseInfo moves its item into the other assembly's CaseItemV2 and back by a JSON round trip
 * through As. The classes hold no fields, so nothing is shared between calls and no call order
 * matters.
 */
using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using TelnoDex;
using CaseInfo = GalroRex.CaseInfo;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// The data classes that 179's service calls and no file holds, where nothing in the tree shows what they
    /// read or write (each class says why); their jobs answer 501 (README.md, 179's row).
    /// </summary>
    static class Pending179
    {
        /// <summary>
        /// Builds a new exception on each call rather than throwing it, so members write throw
        /// Pending179.Of() and the throw stays visible where it happens; WCF's web hosting sends a
        /// WebFaultException's status code as the response status, here 501.
        /// </summary>
        internal static WebFaultException Of() => new WebFaultException(HttpStatusCode.NotImplemented);
    }

    /// <summary>
    /// the second form of the maintenance work orders (the rest is Written/CaseManageV2.cs): the event checks, whose
    /// record (CaseVerifyItem, GetCaseVerifyInfo) and effect on the event no file names, and the home page counts, whose
    /// menu items (HomePage) say nothing of what they count.
    /// </summary>
    public partial class CaseManageV2
    {
        /// <summary>
        /// The three event checks are static and throw before touching their arguments, so no ID,
        /// user or opinion is checked and nothing is written; the third takes an event ID where the
        /// other two take a case ID.
        /// </summary>
        public static string EventVerifyNoPass(string caseID, string userID, string opinion) => throw Pending179.Of();
        public static string EventVerifyOnePass(string caseID, string userID, string opinion) => throw Pending179.Of();
        public static string EventVerifyPass(string eventID, string userID, string opinion) => throw Pending179.Of();
        /// <summary>
        /// Although statusCode and statusMsg are out parameters, they are left unassigned, which C#
        /// allows because the body always throws; callers get the fault, never a partial count
        /// list.
        /// </summary>
        public List<MenuInfoReturns> GetHomePageCountInfos(List<HomePage> menuInfos, out string statusCode, out string statusMsg) => throw Pending179.Of();
    }

    /// <summary>
    /// the second form of the event box: its item (EventItemV2) is held by no file of 179; the one it is built against
    /// (302's TelnoDex.EventItemV2) carries the case centre's events, not the patrol events, so nothing shows what the
    /// second box reads or what its event save writes beside the first (EventManageOper). Its order's save and flow
    /// are 176's (CaseManageSelveLia.SaveCaseInfo, LaunchWXFlow: 176 holds them beside its call of this class, on
    /// 179's order tables), its order's edit 180's (the same four columns as the first form's).
    /// </summary>
    public class EventManageOperV2
    {
        /// <summary>
        /// Converts between two classes of like shape by serialising item to JSON and reading it
        /// back as T, so properties are matched by name and any that T lacks are dropped. Nulls are
        /// left out of the JSON, so a null source property leaves whatever value T's constructor
        /// gave instead of overwriting it with null. A null item serialises to the JSON literal
        /// null and comes back as null for a reference type T.
        /// </summary>
        static T As<T>(object item) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(item,
            new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore }));

        /// <summary>
        /// Edits through the first form's operation class. Only CaseID, Level, Address, Description
        /// and Remark are copied across, so any other CaseItemV2 field the caller set is ignored.
        /// statusCode and statusMsg are exactly what EventManageOper.EditCaseInfo sets. A null item
        /// fails with a NullReferenceException while the CaseItem is being built, before the call.
        /// </summary>
        public void EditCaseInfo(CaseItemV2 item, out string statusCode, out string statusMsg)
        {
            new MapgisCity_ELRINIX.EventManageOper().EditCaseInfo(new CaseItem { CaseID = item.CaseID, Level = item.Level, Address = item.Address, Description = item.Description, Remark = item.Remark }, out statusCode, out statusMsg);
        }
        /// <summary>
        /// Export, verify lookup, paged event boxes and state counts all throw; the paged ones
        /// never set totalrcd, so a caller computing pages from it gets the 501 fault rather than a
        /// zero total.
        /// </summary>
        public string ExportEventTable(string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<CaseVerifyItem> GetCaseVerifyInfo(string eventID, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventItemV2> GetEventBoxWithPaging(int pgSize, int pgIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventItemV2> GetEventBoxWithPagingForQZ(int pgSize, int pgIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventItemState> GetEventStateNum(string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventItemV2> GetVerifyEventBoxWithPaging(int pgSize, int pgIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventType, string eventClass, string eventInfo, string eventDepart, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public int LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion, out string statusCode, out string statusMsg)
        {
            // The seven arguments pass through in order, with two empty strings added after
            // opinion; the returned int and both status outputs are CaseManageSelveLia's own,
            // unchanged.
            return MapgisCity_BRITENIX_GL.CaseManageSelveLia.LaunchWXFlow(dispatchMan, dispatchManID, flowName, underTakeMan, caseID, eventID, opinion, "", "", out statusCode, out statusMsg);
        }
        /// <summary>
        /// CaseManageSelveLia's CaseItemV2 is a different class from this namespace's, so the item
        /// crosses over by As and every returned element comes back by As too; fields not shared by
        /// name are lost both ways.
        /// </summary>
        public List<CaseItemV2> SaveCaseInfo(CaseItemV2 item, out string statusCode, out string statusMsg)
        {
            List<MapgisCity_BRITENIX_GL.CaseItemV2> saved = MapgisCity_BRITENIX_GL.CaseManageSelveLia.SaveCaseInfo(As<MapgisCity_BRITENIX_GL.CaseItemV2>(item), out statusCode, out statusMsg);
            // A null result stays null rather than becoming an empty list, so callers must check
            // for null; an empty list maps to an empty list. ConvertAll takes the generic method
            // group As<CaseItemV2> as its converter, building one new item per saved row.
            return saved == null ? null : saved.ConvertAll(As<CaseItemV2>);
        }
        /// <summary>
        /// Unlike SaveCaseInfo just above, saving the event part of a CaseItemV2 throws and writes
        /// nothing.
        /// </summary>
        public void SaveEventInfo(CaseItemV2 item, out string statusCode, out string statusMsg) => throw Pending179.Of();
    }

    /// <summary>the carried material library: its item (MaterialLib) and its table are held and named by no file.</summary>
    public class MaterialLibManage
    {
        /// <summary>
        /// Every material library member throws before any data work, so no add, edit, delete or
        /// import changes anything and the int results never reach a caller.
        /// </summary>
        public int AddMaterial(MaterialLib ml, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public int DeleteMaterial(string DeleteIds, int isRealDeleted, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public int EditMaterial(MaterialLib ml, out string statusCode, out string statusMsg) => throw Pending179.Of();
        /// <summary>
        /// Here statusCode and statusMsg are plain inputs, not out parameters as in the
        /// neighbouring members, so nothing could come back through them even apart from the throw.
        /// </summary>
        public List<string> GenerateMaterialXlsTemplate(string statusCode, string statusMsg) => throw Pending179.Of();
        public List<MaterialLib> GetMaterialByLevel(string type, string name, string spec, out string statusMsg) => throw Pending179.Of();
        public List<MaterialLib> GetMaterialLibList(string UserID, string Type, string Name, string Spec, int pIndex, int pSize, string sortFields, string direction, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<MaterialLib> GetRepositoryList() => throw Pending179.Of();
        public int ImportMaterial(string userID, string userName, string fileName, string filePath, out string statusMsg) => throw Pending179.Of();
    }

    /// <summary>
    /// the statistics of events, work orders and patrols: their items (MaintanceCase, MaintanceDealNum, PatrolOnlineRateModel,
    /// PatrolDistanceModel) are held by no file, and no file shows what the lists of persons and online departments count
    /// (the departments' list is Written/StatisticManage.cs).
    /// </summary>
    public partial class StatisticManage
    {
        /// <summary>
        /// Each of these statistics members throws before reading its date range or department, so
        /// no export file is written and no out total or rate is set.
        /// </summary>
        public string ExportCaseListV1(int pageIndex, int pageSize, string sortFields, string direction, string dateFrom, string dateTo, string depart, string name, out int totalRcdNum, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public string ExportEventStatic(string dateFrom, string dateTo, string depart, int bExportAllHead, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public string ExportPatrolArriveAndFeedbackRate(string dateFrom, string dateTo, string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public string ExportPatrolDistanceStat(string dateFrom, string dateTo, string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public string ExportPatrolOnlineRate(string dateFrom, string dateTo, string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public string ExportPersonOnlineRate(string dateFrom, string dateTo, string patrolerID, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventTypeStatModel> GetEventTypeStatList(string dateFrom, string dateTo, string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<string> QueryCaseDealDepartV1(out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<string> QueryCaseDealPersonV1(string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        /// <summary>
        /// This is the only member with five out values, two of them doubles; none is assigned, and
        /// C# accepts that because control never reaches the end of the body.
        /// </summary>
        public List<MaintanceCase> QueryCaseListV1(int pageIndex, int pageSize, string sortFields, string direction, string dateFrom, string dateTo, string depart, string name, string onTimeDeadline, string replyTimeDeadline, out int totalRcdNum, out string statusCode, out string statusMsg, out double statisticNum_1, out double statisticNum_2) => throw Pending179.Of();
        public List<MaintanceDealNum> QueryCaseNumByPersonV1(string dateFrom, string dateTo, string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<MaintanceDealNum> QueryCaseTotalNumV1(string dateFrom, string dateTo, string depart, string doneTimeDeadline, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventTypeStatModel> QueryOnePersonDayReportInfo(string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventTypeStatModel> QueryOnePersonDetailInfo(string userName, string dateFrom, string dateTo, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<string> QueryOnlineStatDepart(out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<PatrolOnlineRateModel> QueryPatrolArriveAndFeedbackRate(string dateFrom, string dateTo, string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<PatrolDistanceModel> QueryPatrolDistanceStat(string dateFrom, string dateTo, string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<PatrolOnlineRateModel> QueryPatrolOnlineRate(string dateFrom, string dateTo, string depart, out string statusCode, out string statusMsg) => throw Pending179.Of();
    }

    /// <summary>the statistic reports: their items (CaseDealReportModel, EventReportModel, PatrolWorkloadModel) are held by no file.</summary>
    public class StatisticReportManage
    {
        /// <summary>
        /// All four reports take just a date range and throw, so no list, status code or message
        /// comes back.
        /// </summary>
        public List<CaseDealByManModel> GetCaseDealByManList(string dateFrom, string dateTo, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<CaseDealReportModel> GetCaseDealReportList(string dateFrom, string dateTo, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventReportModel> GetEventReportList(string dateFrom, string dateTo, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<PatrolWorkloadModel> GetPatrolWorkloadList(string dateFrom, string dateTo, out string statusCode, out string statusMsg) => throw Pending179.Of();
    }

    /// <summary>a business's carried material: its item (BizMaterial) and its table are held and named by no file.</summary>
    public class BizMaterialManage
    {
        /// <summary>
        /// The business material members have the same shape as MaterialLibManage's, with a CaseId
        /// added to the reads; all throw, so no row is added, edited, deleted or listed.
        /// </summary>
        public int AddBizMaterial(BizMaterial ml, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public int DeleteBizMaterial(string DeleteIds, int isRealDeleted, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public int EditBizMaterial(BizMaterial ml, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<BizMaterial> GetBizMaterialByLevel(string CaseId, string type, string name, string spec, out string statusMsg) => throw Pending179.Of();
        public List<BizMaterial> GetBizRepositoryList(string CaseId) => throw Pending179.Of();
        public List<BizMaterial> GetAllBizMaterialList(string CaseId, string UserID, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<BizMaterial> GetBizMaterialList(string UserID, string CaseId, string Type, string Name, string Spec, int pIndex, int pSize, string sortFields, string direction, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
    }

}

namespace MapgisCity_BRITENIX_Product.Code.DAL.GisGather
{
    using System.Collections.Generic;
    using CityServer.Lawer;
    using TelnoDex;
    /// <summary>
    /// The GIS data gathering projects and their flow: their items (GatherProjectBean, GatherDataLayer, GisGahterCaseItem,
    /// GisGahterEventItem, GisGahterElementItem) are held by no file, nor what a project's elements and reports are kept in.
    /// </summary>
    public class GisGatherManage
    {
        /// <summary>
        /// Pending179 is named here both with its full namespace and bare. Both forms resolve to
        /// the same class, because this namespace lies inside MapgisCity_BRITENIX_Product. The five
        /// static members take a GalroRex.CaseInfo or a project ID and throw, so no gathering case
        /// is handed over, drawn back, handed back, finished or committed.
        /// </summary>
        public static string GisGatherCaseHandOver(GalroRex.CaseInfo caseInfo) => throw MapgisCity_BRITENIX_Product.Pending179.Of();
        public static string GisGatherCaseDrawBack(GalroRex.CaseInfo caseInfo) => throw MapgisCity_BRITENIX_Product.Pending179.Of();
        public static string GisGatherCaseHandBack(GalroRex.CaseInfo caseInfo) => throw MapgisCity_BRITENIX_Product.Pending179.Of();
        public static string GisGatherCaseFinish(GalroRex.CaseInfo caseInfo) => throw MapgisCity_BRITENIX_Product.Pending179.Of();
        public static CityServer.Lawer.Status GisDataCommit(string projectID) => throw MapgisCity_BRITENIX_Product.Pending179.Of();
        /// <summary>
        /// The instance members answer in the ResultData, ResultWithoutData and ResultDataTable
        /// wrappers or in the list-with-status form; all throw, so no wrapper is ever built and
        /// callers see the 501 fault rather than a wrapper carrying an error.
        /// </summary>
        public ResultData<string> CommitProject(int id) => throw Pending179.Of();
        public string CreateNewCase() => throw Pending179.Of();
        public ResultWithoutData DeleteGatherDataProject(string CaseNO) => throw Pending179.Of();
        public ResultDataTable FetchGatherAllList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string workBillCode, string dispatchMan, string isRead, string dateFrom, string dateTo) => throw Pending179.Of();
        public ResultDataTable FetchGatherDetail(int id) => throw Pending179.Of();
        public ResultDataTable FetchGatherDoingList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo) => throw Pending179.Of();
        public ResultDataTable FetchGatherDoneList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo) => throw Pending179.Of();
        public ResultData<string> FetchGatherHistoryList(int userID, int startIndex, int endIndex) => throw Pending179.Of();
        public ResultData<string> FetchGatherReporters() => throw Pending179.Of();
        public ResultData<string> GatherDataCreateNewCase(GatherProjectBean bean, int userID) => throw Pending179.Of();
        public ResultWithoutData GatherDataReport(GatherProjectBean bean, int userID, string Position, string Desc, string Addr, string imgUrls) => throw Pending179.Of();
        public ResultWithoutData GatherDataUpdateReport(GatherProjectBean bean) => throw Pending179.Of();
        public List<GisGahterElementItem> GetElementInfoList(string projectID, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public ResultData<string> GetFeedbackAttr(string Type) => throw Pending179.Of();
        public ResultData<GatherDataLayer> GetGatherDataLayer() => throw Pending179.Of();
        public ResultData<GatherProjectBean> GetGatherDataProject(int UserID) => throw Pending179.Of();
        public ResultData<GatherProjectBean> GetGatherDataProjectDone(int UserID) => throw Pending179.Of();
        public List<GisGahterCaseItem> GetGisGatherActiveNamesByWhereType(string UserID, string whereType, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<GisGahterCaseItem> GetGisGatherAllCase(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventClass, string reportInfo, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<GisGahterCaseItem> GetGisGatherBasicInfo(string CaseID, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<GisGahterCaseItem> GetGisGatherDoingCase(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventClass, string reportInfo, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<GisGahterCaseItem> GetGisGatherDoneCase(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventClass, string reportInfo, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<GisGahterEventItem> GetGisGatherEventBoxWithPaging(int pgSize, int pgIndex, string sortFields, string direction, string eventState, string eventClass, string eventInfo, string eventDepart, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<EventItemState> GetGisGatherEventStateNum(string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandOverUser() => throw Pending179.Of();
        public ResultData<string> GetProjectElement(int ID) => throw Pending179.Of();
        /// <summary>
        /// Unlike EventManageOperV2.LaunchWXFlow, which forwards its call, this launch is void and
        /// throws, so no gathering flow is started.
        /// </summary>
        public void LaunchGisGatherFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string projectID, string eventID, string opinion, out string statusCode, out string statusMsg) => throw Pending179.Of();
    }
}
