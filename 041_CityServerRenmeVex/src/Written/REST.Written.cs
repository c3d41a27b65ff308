// Written from the contract (IREST) and the part's classes: the operations that no file of the part held. Each
// hands on to the class of the part that does its job; those whose work no file in the tree shows (the tables,
// services or results they read or write) answer 501 Not Implemented, and README's 041 row names them with why.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.RenmeVex.DAL;
using CityServer.RenmeVex.DAL.PartialModificationManage;
using Newtonsoft.Json;

namespace CityServer.RenmeVex
{
    public partial class REST
    {
        /// <summary>
        /// Each operation with no body throws a fresh WebFaultException from here, so the client
        /// receives HTTP 501.
        /// </summary>
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// 业务的一级区域：设备养护区域表中区域类型为0的区域（其二级区域见 FirePlugOper.GetLevelTwoAreaSql）
        /// </summary>
        public Results<string> FetchOneLevelAreas(string bizName)
        {
            // A null bizName is sent as an empty string. The query then matches only areas whose
            // 业务名称 is empty, instead of failing because a parameter has no value.
            Results<string> results = new Results<string>();
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable("select [区域名称] from [设备养护区域表] where [区域类型]=0 and [业务名称]=@bizName and [IsExist]=1",
                new[] { new SqlParameter("@bizName", bizName ?? "") }, out err);
            // A non-empty error text marks a failed query. The result then carries code 1008 with
            // that text and an empty list, and dt is not touched on this path.
            if (!string.IsNullOrWhiteSpace(err))
            {
                results.say.statusCode = "1008";
                results.say.errMsg = err;
                return results;
            }
            // The query has no ORDER BY, so the areas come back in whatever order the database
            // returns them.
            foreach (DataRow row in dt.Rows)
            {
                results.getMe.Add(DBTool.ToString(row["区域名称"]));
            }
            return results;
        }

        /// <summary>
        /// 主系统的网站配置列表（SystemOper.GetWebSiteConfig 调用）：本程序 rest/services.svc/GetWebSiteConfig（074）所答者，
        /// 与其向维修子系统所取者同；系统不存在或登录失效时抛出
        /// </summary>
        public List<Model.WebSiteConfig> GetWebSiteConfigList(string client, string token, string isShowAllMenu, out string err)
        {
            // err is always empty here. A failure inside WebSiteConfigs (no such system, expired
            // login) reaches the caller as an exception, not through err.
            err = "";
            // JToken.FromObject followed by ToObject converts the other class's result into this
            // namespace's model through JSON. Every property of each configuration lands in
            // WebSiteConfig.values through its extension-data member, so nothing is dropped.
            return Newtonsoft.Json.Linq.JToken.FromObject(new CityServer.Services.REST().WebSiteConfigs(client, token, isShowAllMenu)).ToObject<List<Model.WebSiteConfig>>();
        }

        private static DataTable GetExecuteDataTableResult(string sql)
        {
            string err;
            return DataBaseHelper.ExecuteDataTable(sql, out err);
        }

        /// <summary>
        /// Builds the common Results envelope. A null list is not stored, so getMe keeps the list
        /// the Results constructor gives. total and pageIndex default to 0 and 1 for unpaged calls:
        /// Wrap(list, code, err) gives totalRcdNum 0 and currentPageIndex 1 whatever the list's
        /// length.
        /// </summary>
        private static Results<T> Wrap<T>(List<T> list, string statusCode, string errMsg, int total = 0, int pageIndex = 1)
        {
            Results<T> results = new Results<T>();
            if (list != null)
            {
                results.getMe = list;
            }
            results.totalRcdNum = total;
            results.currentPageIndex = pageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// The report object from TaskStatisticalNew is serialized with Newtonsoft, so the
        /// operation answers with a string that itself holds JSON, and the client must parse it a
        /// second time.
        /// </summary>
        public string MonthTaskStatisticalReport(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime, string UserID)
        {
            return JsonConvert.SerializeObject(TaskStatisticalNew(taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID));
        }

        /// <summary>
        /// Paged pattern used throughout this class: pageSize and pageIndex arrive as strings and
        /// go through DBTool.ToInt. The oper fills total, code and err through out parameters, and
        /// Wrap echoes the same converted index as currentPageIndex.
        /// </summary>
        public Results<CustodyInfo> GetCustodyViewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string station, string dateFrom, string dateTo, string caseState, string userName, string pipeChange)
        {
            int total; string code, err;
            var list = new PartialModificationOper().GetCustodyviewBoxWithPaging(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, station, dateFrom, dateTo, caseState, userName, pipeChange, out total, out code, out err);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        /// <summary>
        /// The FirePlugOper methods return a finished Results, so nothing is wrapped here; the four
        /// statistics below only pass the date range and the one-level area name through.
        /// </summary>
        public Results<FirePlugTask> GetFirePlugTaskStatistic(string dateFrom, string dateTo, string oneLevelAreaName)
        {
            return FirePlugOper.GetFirePlugTaskStatistic(dateFrom, dateTo, oneLevelAreaName);
        }

        public Results<FirePlugManTask> GetFirePlugPersonTaskStatistic(string dateFrom, string dateTo, string oneLevelAreaName)
        {
            return FirePlugOper.GetFirePlugPersonTaskStatistic(dateFrom, dateTo, oneLevelAreaName);
        }

        public Results<String> GetFirePlugTaskFBDetailStatistic(string dateFrom, string dateTo, string oneLevelAreaName)
        {
            return FirePlugOper.GetFirePlugTaskFBDetailStatistic(dateFrom, dateTo, oneLevelAreaName);
        }

        public Results<String> GetValveTaskFBDetailStatistic(string dateFrom, string dateTo, string oneLevelAreaName)
        {
            return FirePlugOper.GetValveTaskFBDetailStatistic(dateFrom, dateTo, oneLevelAreaName);
        }

        /// <summary>
        /// The three record queries share DeviceManageOper.GetAllRecords and differ only in the
        /// literal passed first: 阀门操作, 阀门维修 or 消火栓维修. guids goes through unchanged.
        /// </summary>
        public Results<String> GetValueOperRecords(string guids)
        {
            return DeviceManageOper.GetAllRecords("阀门操作", guids);
        }

        public Results<String> GetValueRepaireRecords(string guids)
        {
            return DeviceManageOper.GetAllRecords("阀门维修", guids);
        }

        public Results<String> GetFirePlugRepaireRecords(string guids)
        {
            return DeviceManageOper.GetAllRecords("消火栓维修", guids);
        }

        public Results<PojStatu> GetPojList(string startTime, string endTime)
        {
            return PojOper.GetPojList(startTime, endTime);
        }

        /// <summary>
        /// This oper returns the whole page as one JSON string, not a typed list. The result
        /// therefore holds a single element, while totalRcdNum still carries the full row count.
        /// </summary>
        public Results<String> GetHydrantRecord(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string department, string person, string eventInfo, string nature, string situation)
        {
            int total; string code, err;
            string json = new StatisticsManageOper().GetHydrantRecord(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, dateFrom, dateTo, department, person, eventInfo, nature, situation, out total, out code, out err);
            return Wrap(new List<string> { json }, code, err, total, DBTool.ToInt(pageIndex));
        }

        /// <summary>
        /// Same single-JSON-string shape as GetHydrantRecord, with regionName and userName in place
        /// of the department and person filters.
        /// </summary>
        public Results<String> GetValveRecord(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string regionName, string userName, string eventInfo)
        {
            int total; string code, err;
            string json = new StatisticsManageOper().GetValveRecord(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, dateFrom, dateTo, regionName, userName, eventInfo, out total, out code, out err);
            return Wrap(new List<string> { json }, code, err, total, DBTool.ToInt(pageIndex));
        }

        /// <summary>
        /// The StatisticsManageOper statistics are static calls that build their own Results. The
        /// record and lookup methods further down are instance calls.
        /// </summary>
        public Results<EventCount> GetEventCount(string startTime, string endTime, string eventNames, string area)
        {
            return StatisticsManageOper.GetEventCount(startTime, endTime, eventNames, area);
        }

        public Results<EventPosition> GetEventPosition(string startTime, string endTime, string eventNames, string area)
        {
            return StatisticsManageOper.GetEventPosition(startTime, endTime, eventNames, area);
        }

        public Results<EventCountForYear> GetEventCountForYear(string startTime, string endTime, string eventNames, string area)
        {
            return StatisticsManageOper.GetEventCountForYear(startTime, endTime, eventNames, area);
        }

        /// <summary>
        /// Unpaged: the list from the oper is wrapped with the default total 0 and page 1.
        /// </summary>
        public Results<Model.ValveMaintenanceRecords> GetValveMaintenanceInfo(string GUID)
        {
            string code, err;
            var list = new StatisticsManageOper().GetValveMaintenanceInfo(GUID, out code, out err);
            return Wrap(list, code, err);
        }

        public Results<Model.HydrantsMaintenanceRecords> GetHydrantsMaintenanceInfo(string GUID)
        {
            string code, err;
            var list = new StatisticsManageOper().GetHydrantsMaintenanceInfo(GUID, out code, out err);
            return Wrap(list, code, err);
        }

        public Results<FeedbackInfo> GetFeedbackInfo(string CaseNo)
        {
            string code, err;
            var list = new PojOper().GetFeedbackInfo(CaseNo, out code, out err);
            return Wrap(list, code, err);
        }

        public Results<Model.RegionAnalysisCase> GetRegionAnalysisCase(string rings)
        {
            string code, err;
            var list = new RegionCase().GetRegionAnalysisCase(rings, out code, out err);
            return Wrap(list, code, err);
        }

        /// <summary>
        /// The DmaInterfaceOper calls return the oper's own types as they come, with no Results
        /// envelope around them.
        /// </summary>
        public Lawer.Status SynDailyDmaEvalInfo()
        {
            return new DmaInterfaceOper().SynDailyDmaEvalInfo();
        }

        public DmaEvalInfo GetDmaEvalInfo()
        {
            return new DmaInterfaceOper().GetDmaEvalInfo();
        }

        public List<DmaAnalysisData> QueryDmaAnalysisData(string dmaid, string from, string to)
        {
            return new DmaInterfaceOper().QueryDmaAnalysisData(dmaid, from, to);
        }

        /// <summary>
        /// The layer and field names are passed through as given; code and err from the oper become
        /// the envelope's status.
        /// </summary>
        public Results<PipeLineChangeCurve> GetPipeLineChangeCurve(string addLayerName, string addTimeFiled, string scrapLayerName, string scrapTimeField)
        {
            string code, err;
            var list = new PipeLineChangeCurveOpr().GetPipeLineChangeCurveData(addLayerName, addTimeFiled, scrapLayerName, scrapTimeField, out code, out err);
            return Wrap(list, code, err);
        }

        /// <summary>
        /// The oper reports only through out parameters. Both are copied onto a new Status, so the
        /// caller always gets an object carrying whatever code and message the oper set.
        /// </summary>
        public Lawer.Status setAreaMergeInfo(string areaName, string changeId)
        {
            Status status = new Status();
            string code, err;
            new AreaManageOper().setAreaMergeInfo(areaName, changeId, out code, out err);
            status.statusCode = code;
            status.errMsg = err;
            return status;
        }

        /// <summary>
        /// There is no error path here. The single count from inFenceDailyStatistic becomes the
        /// only element, and say keeps the values the Results constructor gives it.
        /// </summary>
        public Results<int> InFenceDailyStatistic(string statDate)
        {
            Results<int> results = new Results<int>();
            results.getMe.Add(PartialModificationOper.inFenceDailyStatistic(statDate));
            return results;
        }

        public Results<Model.TabPushTestCase> JN_TabPushTest(string gisNode, string dateFrom, string dateTo)
        {
            string code, err;
            // This oper takes its out parameters as err then code, unlike most calls in this file.
            // Swapping the variables would put the message into statusCode.
            var list = new DeviceManageOper().JN_TabPushTest(gisNode, dateFrom, dateTo, out err, out code);
            return Wrap(list, code, err);
        }

        public Lawer.Status pcAassign(string eventCode, string userID, string station, string userids)
        {
            Status status = new Status();
            string code, err;
            // pcAassign also takes err before code. Whatever it sets is copied straight into the
            // returned Status.
            new CaseManageOper().pcAassign(eventCode, userID, station, userids, out err, out code);
            status.statusCode = code;
            status.errMsg = err;
            return status;
        }

        public Lawer.Status pcAassignMult(Model.PcEventMultModal datas)
        {
            Status status = new Status();
            string code, err;
            // The whole batch model is passed to the oper in one call, and one Status comes back
            // for all of its event codes.
            new CaseManageOper().pcAassignMult(datas, out err, out code);
            status.statusCode = code;
            status.errMsg = err;
            return status;
        }

        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable PcWFGetSecondNodeMenTreeByStation(string flowName, string userID, string station, List<TelnoDex.TableValue> values)
        {
            // Returns the oper's tree object directly; the values list is passed on without being
            // checked.
            return new CaseManageOper().PcWFGetSecondNodeMenTreeByStation(flowName, userID, station, values);
        }

        public string UpdatePCAccountInfo(bool isUpdateAll)
        {
            // 按 ProcessID 把 node_wF_ProcessInfo 的 CaseNo、FlowName 写到 node_wF_AOAttr；isUpdateAll 为假时只更新最近（ProcessID 最大）的10000条
            string scope = isUpdateAll ? "" : " and ProcessID in (select top 10000 ProcessID from node_wF_AOAttr order by ProcessID desc)";
            string err;
            // Only rows whose ProcessID exists in node_wF_ProcessInfo are updated, so each
            // subquery finds a row, and top 1 keeps the assignment to a single value if several
            // rows share a ProcessID. The scope text is appended after this WHERE, which is why it
            // starts with " and".
            DataBaseHelper.ExecuteNonQuery(@"update node_wF_AOAttr set
                CaseNo = (select top 1 p.CaseNo from node_wF_ProcessInfo p where p.ProcessID = node_wF_AOAttr.ProcessID),
                FlowName = (select top 1 p.FlowName from node_wF_ProcessInfo p where p.ProcessID = node_wF_AOAttr.ProcessID)
                where ProcessID in (select ProcessID from node_wF_ProcessInfo)" + scope, out err);
            // An empty string means success. Otherwise the database error comes back as text
            // instead of being thrown.
            return string.IsNullOrWhiteSpace(err) ? "" : "程序异常：消息为：" + err;
        }

        public Results<TelnoDex.AccountModel> GetAccountPageList(string type, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, string faultState, string procesState)
        {
            int total; string code, err;
            // sqlWhere and the other filters are handed to AccountOper as they arrive; only the
            // paging strings are converted.
            var list = new AccountOper().GetAccountPageList(type, dateFrom, dateTo, DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, accountName, info, sqlWhere, userId, faultState, procesState, out total, out code, out err);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        public Results<Model.PCFaultModal> FaultByDept(string dept, string type, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction)
        {
            int total; string code, err;
            // FaultByDept takes total, then err, then code, which is a different out order from
            // GetAccountPageList above.
            var list = new CaseManageOper().FaultByDept(dept, type, dateFrom, dateTo, DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, out total, out err, out code);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        public Results<String> ExportAccountList(string type, string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere, string faultState, string procesState)
        {
            string code, err;
            // The export is unpaged, so the envelope carries the default total and page.
            var list = new AccountOper().ExportAccountList(type, accountName, info, dateFrom, dateTo, IDArrs, sqlWhere, faultState, procesState, out code, out err);
            return Wrap(list, code, err);
        }

        public Lawer.Status WorkContextSync()
        {
            Status status = new Status();
            string code, err;
            // WorkContextSync takes code before err, and neither value is checked before being
            // copied into the Status.
            new CaseManageOper().WorkContextSync(out code, out err);
            status.statusCode = code;
            status.errMsg = err;
            return status;
        }

        public Results<Model.PCFaultModal> PcExportEventBoxInfo(Stream stream)
        {
            string code, err;
            // The request stream is handed to the oper unread, and the oper decides how to parse
            // it.
            var list = new CaseManageOper().PcExportEventBoxInfo(stream, out code, out err);
            return Wrap(list, code, err);
        }

        public Results<RegionModel> GetRegionData()
        {
            string code, err;
            var list = new GisManageOper().GetRegionData(out code, out err);
            return Wrap(list, code, err);
        }

        public Results<Model.PCEventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            int total; string code, err;
            // All the filter strings go through unchanged. pageSize and pageIndex are the only
            // arguments converted here.
            var list = new CaseManageOper().GetEventBoxWithPaging(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, userID, businessType, eventState, eventName, eventInfo, station, reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType, out total, out code, out err);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        public Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus , string useStatus, string taskInfo, string typeValve, string filter, string hasCode)
        {
            int total; string code, err;
            // planStatus and useStatus sit in a different position in this oper's parameter list
            // than in the contract. The arguments are matched by position, so the order in this
            // call must follow the oper.
            var list = new EquipMentMaintenanceJN().GetEquipmentMaintenancePlanList(userID, DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo, typeValve, filter, hasCode, out total, out code, out err);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        public Results<string> ExportEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string taskInfo, string typeValve, string filter, string planStatus, string useStatus, string hasCode)
        {
            int total; string code, err;
            // The export also takes page arguments and reports a total, so the envelope looks like
            // a paged list.
            var list = new EquipMentMaintenanceJN().ExportEquipmentMaintenancePlanList(userID, DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, bizName, dateFrom, dateTo, station, area, taskInfo, typeValve, filter, planStatus, useStatus, hasCode, out total, out code, out err);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        public Message QueryReportResult(string schemeName, string userid, string orderWhere, Stream stream)
        {
            // The oper builds the whole Message, so its content type and body format are decided
            // there.
            return new ReportCenterOper().QueryReportResult(schemeName, userid, orderWhere, stream);
        }

        public System.IO.Stream ReportCenterExportExcel(string schemeName, string fileName, string userid, Stream stream)
        {
            string err;
            // Only the stream reaches the caller; the error text from the export is kept in a
            // local variable.
            return new ReportCenterOper().ReportCenterExportExcel(schemeName, fileName, userid, stream, out err);
        }

        public Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.AreaInfo> FetchAreaListForPC(string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station)
        {
            // The area lists come in Robot.ResultsEx rather than Results, built entirely by
            // PCPatrolOper.
            return new PCPatrolOper().FetchAreaList(userID, areaType, flag, AreaIDs, findNoExist, station);
        }

        public Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.AreaInfo> AddNewAreaForPC(Stream stream)
        {
            return new PCPatrolOper().AddNewArea(stream);
        }

        public Lawer.Status UserInfoImport(string mapServerName, string layerId, string auxTable, List<UserInfo> data)
        {
            Status status = new Status();
            string code, err;
            // data is passed whole, and the oper's code and message are copied into the returned
            // Status.
            new GisManageOper().UserInfoImport(mapServerName, layerId, auxTable, data, out code, out err);
            status.statusCode = code;
            status.errMsg = err;
            return status;
        }

        public Results<FaultAccountModel> GetFaultAccountPageList(string schemeName, string userid, string orderWhere, string dateFrom, string dateTo, string info, string type, int pageSize, int pageIndex, string caseStatus)
        {
            // These fault-account calls get pageSize and pageIndex as ints from the contract
            // itself, so no DBTool.ToInt conversion is needed.
            return new AccountOper().GetFaultAccountPageList(schemeName, userid, orderWhere, dateFrom, dateTo, info, type, pageSize, pageIndex, caseStatus);
        }

        public Results<string> GetFaultAccountTypeList(string schemeName)
        {
            return new AccountOper().GetFaultAccountTypeList(schemeName);
        }

        public Results<String> ExportFaultAccountList(string schemeName, string userid, string orderWhere, string dateFrom, string dateTo, string info, string type, string label, string tempId, string caseStatus)
        {
            string code, err;
            var list = new AccountOper().ExportFaultAccountList(schemeName, userid, orderWhere, dateFrom, dateTo, info, type, label, tempId, caseStatus, out code, out err);
            return Wrap(list, code, err);
        }

        public Message GetMapInfo(string mapServerName, string callback, string client, string token, string f, string annotation)
        {
            // Map requests go to a new CityServer.MapServer.REST per call with every argument
            // unchanged, and the same holds for Export below.
            return new CityServer.MapServer.REST().GetMapInfo(mapServerName, callback, client, token, f, annotation);
        }

        public Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache, string token)
        {
            return new CityServer.MapServer.REST().Export(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, token);
        }

        public Stream WMS(string mapServerName, string wms, string request, string version, string format, string layers, string styles, string bbox, string crs, string width, string height, string transparent, string bgcolor, string time, string elevation, string size)
        {
            // The WMS handler takes one more argument than this contract carries, and null is
            // passed for it.
            return new CityServer.WMSServer.REST().WMS(mapServerName, wms, request, version, format, layers, styles, bbox, crs, width, height, transparent, bgcolor, time, elevation, size, null);
        }

        public string UpdateSFSNumberOnTime(string layerName)
        {
            return new TimeRequestOper().UpdateSFSNumberOnTime(layerName);
        }

        public string UpdateSFSArea(string layerName)
        {
            return new TimeRequestOper().UpdateSFSArea(layerName);
        }

        public Results<TelnoDex.EventItemState> GetTaskBoxStateNumForXFS(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode,int notStartTime, string typeValve, string pageType, string taskField, string isFangshui)
        {
            int total; string code, err;
            // notStartTime is typed int in the contract, so it reaches the oper as a number; every
            // other filter stays a string.
            var list = new EquipmentMaintenanceXFS().GetTaskBoxStateNum(userID, planType, cureMan, taskInfo, DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo, checkState, station, area, gisCode, notStartTime, typeValve, pageType, taskField, isFangshui, out total, out code, out err);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        public Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasksForXFS(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve, string pageType, string taskField, string isFangshui)
        {
            int total; string code, err;
            var list = new EquipmentMaintenanceXFS().GetEquipScheduleTasks(userID, planType, cureMan, taskInfo, DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, bizName, dateFrom, dateTo, endDateFrom, endDateTo, checkState, station, area, gisCode, deviceID, feedBackState, notStartTime, id, typeValve, pageType, taskField, isFangshui, out total, out code, out err);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        public Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasksForXFSPOST(Stream request, string userID)
        {
            // The POST body is read whole as URL-encoded form text using Encoding.Default, which
            // is the system ANSI code page on .NET Framework. Disposing the reader at the end of
            // the using block also closes the request stream.
            using (StreamReader receiveStream = new StreamReader(request, Encoding.Default))
            {
                var nvc = HttpUtility.ParseQueryString(receiveStream.ReadToEnd());
                // ParseQueryString decodes percent escapes, and any key missing from the form
                // yields null for that argument. Convert.ToInt32 turns a null notStartTime into 0
                // but throws FormatException on non-numeric text. userID comes from the URI, not
                // the form.
                return GetEquipmentMaintenanceScheduleTasksForXFS(userID, nvc["planType"], nvc["cureMan"], nvc["taskInfo"], nvc["pageSize"],
                    nvc["pageIndex"], nvc["sortFields"], nvc["direction"], nvc["bizName"], nvc["dateFrom"], nvc["dateTo"], nvc["endDateFrom"],
                    nvc["endDateTo"], nvc["checkState"], nvc["station"], nvc["area"], nvc["gisCode"], nvc["deviceID"], nvc["feedBackState"],
                    Convert.ToInt32(nvc["notStartTime"]), nvc["id"], nvc["typeValve"], nvc["pageType"], nvc["taskField"], nvc["isFangshui"]);
            }
        }

        public Results<string> GetNatureOfUseKind()
        {
            // Both kind lists come from StatisticsManageOper as finished Results.
            return new StatisticsManageOper().GetNatureOfUseKind();
        }

        public Results<string> GetMatchingSituationKind()
        {
            return new StatisticsManageOper().GetMatchingSituationKind();
        }

        public List<Model.UserInfoLogin> GetUserInfo(string token)
        {
            // The token is passed through, and the list comes back as SystemOper builds it.
            return new SystemOper().getUserInfo(token);
        }

        public Lawer.Status SyncUserForSonSystem()
        {
            return new SystemOper().SyncUserForSonSystem();
        }

        public Lawer.Status MaintainEquipRuningLife(string mapName)
        {
            return new TimeRequestOper().MaintainEquipRuningLife(mapName);
        }

        public Results<Model.PCStatisticsModel> GetPCStatisticsInfo(string parentID, string areaType, string dateFrom, string dateTo)
        {
            // Statistics and their detail are built entirely by PCPatrolOper; the detail call
            // receives pageSize and pageIndex as ints.
            return new PCPatrolOper().GetPCStatisticsInfo(parentID, areaType, dateFrom, dateTo);
        }

        public Results<TelnoDex.AccountModel> GetPCStatisticsDetailInfo(string parentID, string areaType, string dateFrom, string dateTo, string areaName, string state, string type, int pageSize, int pageIndex)
        {
            return new PCPatrolOper().GetPCStatisticsDetailInfo(parentID, areaType, dateFrom, dateTo, areaName, state, type, pageSize, pageIndex);
        }

        public Lawer.Status SyncHydrantsFeedBack(string startTime, string endTime, string isAll)
        {
            // isAll stays a string here, and its meaning is read by the oper.
            return new CaseManageOper().SyncHydrantsFeedBack(startTime, endTime, isAll);
        }

        public string SyncGroupsAndUserForDaData()
        {
            return new GroupsAndUserOper().SyncCompanyGroupsAndUsers();
        }

        public string SyncGroupsAndUserForLocal()
        {
            return new GroupsAndUserOper().SyncGroupsAndUserForLocal();
        }

        public Results<CaseRecheck> GetGISBoxWithPaging_JN(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string dateFrom, string dateTo, string userId, string recheckMan, string recheckDateFrom, string recheckDateTo, string isRecheck, string isGIS, string reportMan)
        {
            int total; string code, err;
            // Paged like the others; all fifteen filters are passed through unchanged.
            var list = new CaseManageOper().GetGISBoxWithPaging_JN(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, sysType, eventType, dateFrom, dateTo, userId, recheckMan, recheckDateFrom, recheckDateTo, isRecheck, isGIS, reportMan, out total, out code, out err);
            return Wrap(list, code, err, total, DBTool.ToInt(pageIndex));
        }

        public Results<ReviewRate> GetGisRecheck(string sysType, string eventType, string dateFrom, string dateTo, string userId, string reportMan)
        {
            int total; string code, err;
            // The recheck list is unpaged but still reports a total. Wrap is given that total,
            // while currentPageIndex keeps its default of 1.
            var list = new CaseManageOper().GetGisRecheck(sysType, eventType, dateFrom, dateTo, userId, reportMan, out total, out code, out err);
            return Wrap(list, code, err, total);
        }

        public Lawer.Status DeleteValveStateChangeRecord(string recordId)
        {
            Status status = new Status();
            string code, err;
            // The code and message from the delete are copied into the Status without being
            // checked.
            new CaseManageOper().DeleteValveStateChangeRecord(recordId, out code, out err);
            status.statusCode = code;
            status.errMsg = err;
            return status;
        }

        public Results<Model.ValveStateChangeRecord> GetValveStateChangeRecord(string caseNo)
        {
            string code, err;
            var list = new CaseManageOper().GetValveStateChangeRecord(caseNo, out code, out err);
            return Wrap(list, code, err);
        }

        public Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.AreaInfo> FetchAreaList_JN(string pageSize, string pageIndex, string sortFields, string direction,string userID, string areaType, bool flag, string AreaIDs, bool findNoExist,string station)
        {
            // Only the paging strings are converted; flag and findNoExist arrive as bools from the
            // contract.
            return new PCPatrolOper().FetchAreaList_JN(DBTool.ToInt(pageSize), DBTool.ToInt(pageIndex), sortFields, direction, userID, areaType, flag, AreaIDs, findNoExist, station);
        }

        /// <summary>
        /// From here to the end, the operations keep the contract's signatures but only throw
        /// Pending's 501. The exceptions are GetFieldValueFromTable and GetWebSiteConfig, which
        /// delegate to other classes.
        /// </summary>
        public Robot.ResultsEx<string> ExportMonthTaskStatisticalReportV1(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime) => throw Pending();
        public Robot.ResultsEx<string> ExportUserMontEvaluateV1(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime) => throw Pending();
        public string DeptTaskStatisticalReport(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime, string UserID) => throw Pending();
        public Robot.ResultsEx<string> ExportDeptTaskStatisticalReportV1(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime) => throw Pending();
        public Results<MaintenanceTaskStatistic> AreaValveTaskStatistic(string bizName, string dateFrom, string dateTo) => throw Pending();
        public Results<MaintenanceTaskStatistic> AreaTakerTaskStatistic(string bizName, string dateFrom, string dateTo) => throw Pending();
        public Results<Dictionary<string, string>> EventReportStatistic(string eventName, string dateFrom, string dateTo) => throw Pending();
        public Results<CaseTaskStatistic> FlowTaskStatistic(string flowName, string dateFrom, string dateTo) => throw Pending();
        public Results<SuperviseTimeStatistic> SuperviseTimeStatistic() => throw Pending();
        public Results<MaintenanceTaskStatistic> HydrantTaskStatistic(string dateFrom, string dateTo) => throw Pending();
        public Results<MaintenanceTaskStatistic> ValveTaskStatistic(string bizName, string dateFrom, string dateTo) => throw Pending();
        public Results<CaseTaskStatistic> CaseTaskStatistic(string dateFrom, string dateTo) => throw Pending();
        public Results<Stationpeople> GetStationPeople(string station, string department, string dateFrom, string dateTo, string userName) => throw Pending();
        public Lawer.Status setSelfReportingInfo(List<Stationpeople> dataInfo) => throw Pending();
        public string UserMontEvaluate(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime, string UserID) => throw Pending();
        public Lawer.Status SaveTableInfo(int userID, List<TelnoDex.TableValue> list) => throw Pending();
        public Results<Model.LeakPoint> GetAreaLeakPointWithPaging(string areaID, string reportUnitName, string startTime, string endTime) => throw Pending();
        public Robot.ResultsEx<string> ExportLeakPoint(string startTime, string endTime, string areaID, string reportUnitName) => throw Pending();
        public Results<String> ReportManDepartment() => throw Pending();
        public Results<Model.MonthlyEvaluation> GetMonthlyEvaluation(string dateFrom, string dateTo, string company) => throw Pending();
        public Robot.ResultsEx<string> ExportMonthlyEvaluationReportV1(string dateFrom, string dateTo, string company) => throw Pending();
        public Results<String> GetLeakAreaList() => throw Pending();
        public Results<LeakTaskStaticInfo> GetLeakTaskStaticList(string dateFrom, string dateTo, string company, string area) => throw Pending();
        public Results<AssessmentInfo> GetAssessmentInfo(string dateFrom, string dateTo) => throw Pending();
        public Lawer.Status setAssessmentInfo(List<AssessmentInfo> dataInfo) => throw Pending();
        public Results<LeakRepair> GetLeakRepairCaseList(string caseState, string reportDet, string eventinfo, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string leakArea, string reportType, string faultType) => throw Pending();
        public Results<String> GetFieldValueFromTable(string tableName, string fieldName, string filter)
        {
            // 统一查询字段值：302 的同名操作（EventManageOper.GetFieldValueFromTable，不加密的约束）
            return new TelnoDex.CaseManageREST().GetFieldValueFromTable(tableName, fieldName, filter, "");
        }
        public Robot.ResultsEx<string> ExportLeakRepairCase(string caseState, string reportDet, string eventinfo, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string leakArea, string reportType, string faultType) => throw Pending();
        public Results<CompanyKPI> GetCompanyKPIData(string dateFrom, string dateTo) => throw Pending();
        public Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.AreaInfo> FetchAreaList(string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station, string filter) => throw Pending();
        public string GetCompanyPQ(string company) => throw Pending();
        public Lawer.Status EditCompanyPQ(string companyData) => throw Pending();
        public Results<string> JN_GetDepartMent() => throw Pending();
        public Results<Model.CompanyMonEvaluation> GetCompanyMonEvaluation(string mon, string company) => throw Pending();
        public string EditCompanyMonEvaluation(string flag, Model.CompanyMonEvaluation data) => throw Pending();
        public Results<Model.MonthlyEfficiency> JN_GetMonthlyEvaluation(string dateFrom, string dateTo) => throw Pending();
        public Lawer.Status StatisticalScore(string layerName, string yearFieldName) => throw Pending();
        public Message GetStatisticalScoreData(string layerName, string outFields, string where, int pageIndex, int pageCount) => throw Pending();
        public Model.PCTaskDetailModal GetPCTaskDetail(string layerName, string gisCode, string guid) => throw Pending();
        public string UpdatePCAccountInfoForAreaName(bool isUpdateAll) => throw Pending();
        public Lawer.Status SetCompanyKpiData(string dateFrom, string dateTo) => throw Pending();
        public Lawer.Status SyncGslAndHs(string mysqlCon) => throw Pending();
        public string UpdateFaultAndProcess(bool isUpdateAll) => throw Pending();
        public string UploadXFSQrcode(Model.UploadModal data, string name) => throw Pending();
        public Stream ExportXFSQrcode(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter, string hasCode) => throw Pending();
        public Message GetWebSiteConfig(string client, string token,string isShowAllMenu)
        {
            // This bypasses the contract's normal reply serializer. The object is turned into JSON
            // by Newtonsoft and returned as a text Message with an explicit UTF-8 JSON content
            // type, so the client receives exactly Newtonsoft's output.
            // WebOperationContext.Current is set only during a WCF web request.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(new SystemOper().GetWebSiteConfig(client, token, isShowAllMenu)), "application/json; charset=utf-8");
        }
        public string UpdatePatrolPlanHistory() => throw Pending();
    }
}

namespace CityServer.RenmeVex.LeakPointManage
{
    /// <summary>
    /// 区域状态（APP）：其读写的表或服务无文件显示，答 501（README 041 行说明）
    /// </summary>
    public class LeakPointManage
    {
        /// <summary>
        /// The out parameters are never assigned, which the compiler allows because every path ends
        /// in a throw.
        /// </summary>
        public void areaInfo(out string errMsg, out string statusCode)
        {
            throw new System.ServiceModel.Web.WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
