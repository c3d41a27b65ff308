/*
 * Declares the WCF REST contract of the service. Each operation is exposed over HTTP by a
 * WebInvoke attribute whose UriTemplate maps path segments and query-string placeholders onto the
 * method's parameters by name. The operations cover case boxes and flow records, equipment
 * maintenance schedules and tasks with their exports, third-party construction supervision records
 * with their export, task generation and batch plan adjustment. Query results come back wrapped in
 * Results<T>, exports as Results<string>, and the two POST operations return Status. Several
 * operations also carry CityOperationInterceptor with InterceptionType.WriteLog alongside the WCF
 * attributes.
 */
using CityServer.BraraNo.Model;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.BraraNo.InterFace;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.DB;
using TelnoDex;
using UserInfo = CityServer.BraraNo.Model.UserInfo;

namespace CityServer.BraraNo
{
    /// <summary>
    /// A variable in the path part of a template, such as {userID}, must bind to a string
    /// parameter. Query-string variables may bind to any type the query-string converter handles,
    /// which is how notStartTime arrives as an int. Binding is by name, not position, so
    /// ExportEquipmentMaintenanceScheduleList lists taskInfo, typeValve, filter and planStatus in a
    /// different order from its template and still binds. A GET operation cannot take a request
    /// body, so all of its parameters must appear in its template. A query variable the caller
    /// omits arrives as null for a string parameter.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// Takes no input and returns a bare string. With a JSON response format and the default
        /// bare body style, that string is written as a JSON string literal, making this the
        /// smallest round trip through the endpoint.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        #region 2.0接口定义
        /// <summary>
        /// 获取已办案件数据
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjcetCaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
                                                              string sysType, string eventType, string businessType, string operType, string station,
                                                              string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom,
                                                              string reporDateTo, string flowName, string flowNodeName, string caseState, string userId);

        /// <summary>
        /// 获取案件流转记录，补充批示人与接收人字段
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectFlowData?flowName={flowName}&caseNo={caseNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectFlowModal> GetProjectFlowData(string flowName, string caseNo);

        /// <summary>
        /// 获取我的案件界面的数据
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseBox/{userID}/StardEventDoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&caseStatus={caseStatus}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState, string caseStatus, string flowName,
            string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav);

        /// <summary>
        /// 获取设备维护/保养计划
        /// </summary>
        /// <param name="filter">0：所有；1：大于3个月；2：小于3个月</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&typeValve={typeValve}&filter={filter}&equipStatus={equipStatus}&gisStatus={gisStatus}", ResponseFormat = WebMessageFormat.Json)]
        Results<ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area,
            string planStatus, string useStatus, string taskInfo, string typeValve, string filter, string equipStatus, string gisStatus);
        /// <summary>
        /// 获取设备保养人员任务
        /// </summary>
        /// <param name="station">站点</param>
        /// <param name="planType">0：全部；1：巡检任务；2：大保养任务；3：小保养任务</param>
        /// <param name="checkState">0：全部；1：未检查；2：检查不通过；3：检查通过</param>
        /// <param name="feedBackState">0：全部；1：未反馈； 2：已反馈</param>
        /// <param name="notStartTime">0：全部；1：已开始；2：未开始</param>
        /// <param name="pageType">0:全部；1：待执行；2：在执行；3：已完成</param>
        /// <param name="taskField">任务字段</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasks?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&id={id}&typeValve={typeValve}&pageType={pageType}&taskField={taskField}", ResponseFormat = WebMessageFormat.Json)]
        Results<ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan,
            string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom,
            string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID,
            string feedBackState, int notStartTime, string id, string typeValve, string pageType, string taskField);

        /// <summary>
        /// 设备保养人员任务导出
        /// </summary>
        /// <param name="checkState">0：全部；1：未检查；2：检查不通过；3：检查通过</param>
        /// <param name="pageType">0:全部；1：待执行；2：在执行；3：已完成</param>
        /// <param name="taskField">任务字段</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasksExport?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&pageType={pageType}&taskField={taskField}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState,
            string station, string area, string gisCode, string pageType, string taskField);

        /// <summary>
        /// 查询所有任务执行人
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetplanInfoList?bizName={bizName}", ResponseFormat = WebMessageFormat.Json)]
        Results<UserInfo> GetplanInfoList(string userID, string bizName);

        /// <summary>
        /// The five template values come from the query string. infos, the only parameter not named
        /// in the template, is deserialized from the POST body. With the default bare body style an
        /// operation may have just one such body parameter, so further inputs must go into the
        /// template or into the TaskMakerList type. Unlike MultiTentativeInfoSaveInfo, this
        /// operation identifies the user by query values rather than a path segment.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/TaskMaker?dateFrom={dateFrom}&dateEnd={dateEnd}&planId={planId}&userId={userId}&userName={userName}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status TaskMaker(string dateFrom, string dateEnd, string planId, string userId, string userName, TaskMakerList infos);

        /// <summary>
        /// 根据巡检业务获取涉及区域名
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/BizAreaName?bizName={bizName}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        Results<AreaInfo> GetAreaNameRelateToBiz(string userID, string bizName, string station);
        #endregion

        /// <summary>
        /// 获取第三方施工监管记录
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ThirdConstruction/GetThirdConsRecordWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&" +
            "direction={direction}&userId={userId}&flowName={flowName}&reporter={reporter}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}",
            Method = "GET")]
        [CityOperationInterceptor(InterceptionType.WriteLog)]
        Results<ThirdConstructionRecordNew> GetThirdConsRecordWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string userId, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo, string station);

        /// <summary>
        /// 导出第三方施工监管记录
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ThirdConstruction/ExportThirdConsRecord?sortFields={sortFields}&direction={direction}&flowName={flowName}&" +
            "reporter={reporter}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.WriteLog)]
        Results<string> ExportThirdConsRecord(string sortFields, string direction, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo, string station);

        /// <summary>
        /// 批量调整维护计划
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="info">计划</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/MultiTentativeInfoSaveInfo")]
        [CityOperationInterceptor(InterceptionType.WriteLog)]
        Status MultiTentativeInfoSaveInfo(string userID, TaskMakerList info);

        /// <summary>
        /// 导出设备维护计划
        /// </summary>
        /// <param name="planStatus">维护计划状态：-1：全部；0：进行中；1：已完成；5：执行人未完成；11：已停止</param>
        /// <param name="filter">0：所有；1：大于3个月；2：小于3个月</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ExportScheduleList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&taskInfo={taskInfo}&planStatus={planStatus}&useStatus={useStatus}&typeValve={typeValve}&filter={filter}&equipStatus={equipStatus}&gisStatus={gisStatus}")]
        [CityOperationInterceptor(InterceptionType.WriteLog)]
        Results<string> ExportEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area,
            string taskInfo, string typeValve, string filter, string planStatus, string useStatus, string equipStatus, string gisStatus);

        /// <summary>
        /// Takes no parameters and is reached by a plain GET on SyncEventInfoToCase relative to the
        /// service base address, so any client that issues that request runs it; the string result
        /// is returned as JSON. Operations here that leave ResponseFormat unset, such as the
        /// third-party construction and maintenance export ones, use the endpoint's default
        /// outgoing format instead. WCF sets that default to XML unless the endpoint configures
        /// otherwise.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncEventInfoToCase", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string SyncEventInfoToCase();
    }
}
