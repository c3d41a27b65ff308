/*
 * Defines the HTTP contract of a WCF web service. Each operation is bound to a route by its
 * UriTemplate, is reached with the listed verb, and has its return value written back as JSON.
 * Query variables in a template bind to parameters of the same name, and path variables such as
 * {userID} bind to string parameters. A parameter that the template does not name is read from the
 * request body. Most operations return Results or Status wrappers or plain strings, while a few
 * login and lifecycle operations return a raw Message. The contract holds no state and sets no
 * call order, but it fixes the routes, verbs, parameter names and types, so renaming a parameter
 * or a template variable breaks requests from existing clients.
 */
using CityServer.Lawer;
using CityServer.CaseCenter.Model;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
// The patrol standard's entities stand under MapGISCitySvr_Patrol_Standard (181).
using RalteTecCitySvr_Patrol_Standard = MapGISCitySvr_Patrol_Standard;
namespace CityServer.CaseCenter
{
     /// <summary>
     /// The Namespace only qualifies the contract's names in metadata and XML. It plays no part in
     /// matching the REST routes, which come from each operation's UriTemplate alone.
     /// </summary>
     [ServiceContract(Namespace="http://www.vendor.example/civ")]
     public interface IREST
     {
         /// <summary>
         /// WebInvoke with Method GET routes the same way as WebGet. Under JSON response format a
         /// string result is sent as a quoted, escaped JSON string, not as raw text. The same holds
         /// for every string-returning operation in this contract.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string test();
         /// <summary>
         /// Callers request the RemoveCache route, not the method name. When the key query value is
         /// left out, key arrives as null, and any handling of that case lies in the operation
         /// body.
         /// </summary>
         [OperationContract]
         [WebGet(UriTemplate = "CaseManage/RemoveCache?key={key}", ResponseFormat = WebMessageFormat.Json)]

         Results<string> RemoveRedisCache(string key);

#region IISGeomTransReverse
         /// <summary>
         /// config travels as one query value. An ampersand, equals sign or other reserved
         /// character in it must be percent-encoded by the caller, or the query parser splits it
         /// and config arrives truncated.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "IISGeomTrans/Reverse?config={config}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string IISGeomTransReverse(string config);
#endregion

#region IISGisPos  泵站气荷载分析测试添加的GIS冲毁分析入口测试方法

         /// <summary>
         /// Although the name reads like a setter, the operation is reached with GET and its only
         /// input is mapServiceName from the query. The outcome comes back as a JSON-quoted string
         /// rather than as a Status object.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "IISGisPos/SetXyPoints?mapServiceName={mapServiceName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string IISGisPosSetXyPoints(string mapServiceName);
#endregion

//巡检任务进度列表的接口
         #region 添加或修改巡检任务进度情况
         [OperationContract]
         [WebInvoke(UriTemplate = "PatrolPlan/TaskAdvancedSet", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
         CityServer.Lawer.Status TaskAdvancedSet(List<TaskAdvanced> TaskAdvanced);
         #endregion

         #region 取巡检任务完成情况
         /// <summary>
         /// 取巡检任务进度
         /// </summary>
         /// <param name="planId">巡检计划id  -1为列出所有计划的情况</param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "PatrolPlan/GetTaskAdvancedSet?planId={planId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<GetTaskAdvanced> GetTaskAdvancedSet(int planId);
         #endregion

        #region 取综合运营日报
        /// <summary>
        /// 获取维修数据,計劃维修和紧急维修Top10 按"YYYY-MM-dd"时间范围统计
        /// </summary>
        /// <param name="startDate">起始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "IntegratedOperation/GetMaintainanceData?startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<Maintainance> GetMaintainanceData(string startDate,string endDate);
        /// <summary>
        /// 获取线上服务受理量，包含总上报和办结的趋势，按"YYYY-MM-dd"时间范围统计
        /// </summary>
        /// <param name="startDate">起始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "IntegratedOperation/GetOnlineServiceData?startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<OnlineService> GetOnlineServiceData(string startDate, string endDate);
        /// <summar>
        /// 获取服务概况数据
        /// </summary>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "IntegratedOperation/GetOverviewData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<Overview> GetOverviewData();
        /// <summar>
        /// 获取经营和维修广告牌状态数据
        /// </summary>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "IntegratedOperation/GetBillboardData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<Billboard> GetBillboardData();
        /// <summary>
        /// 获取事件分类和上报渠道分布数据
        /// </summary>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "IntegratedOperation/GetPublicOpinion", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<PublicOpinion> GetPublicOpinion();
        /// <summary>
        /// 获取管网供排水总量和最低、最高压力统计
        /// </summary>
        /// <param name="startDate">起始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "IntegratedOperation/GetWaterSupplyData?startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<WaterSupply> GetWaterSupplyData(string startDate, string endDate);
        #endregion

         #region 案件管理-提交案件信息
         /// <summary>
         /// 案件管理-提交案件信息
         /// </summary>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/caseReport", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
         Status caseReport(List<CityServer.CaseCenter.Model.CaseService> caseServices);
         #endregion

         #region 案件管理-获取案件列表
         /// <summary>
         /// 案件管理-获取案件列表
         /// </summary>
         /// <param name="scanAll">是否按部门查看全部消息(1:全部消息;0:部门消息)</param>
         /// <param name="caseLog">日志类型(1:案件类型;2:日志类型;3:案件统计类型)</param>
         /// <param name="dealPerson">当前处理人</param>
         /// <param name="pageIndex">第几页</param>
         /// <param name="pageSize">每页下的条数</param>
         /// <param name="companyName">部门名称</param>
         /// <param name="dateFrom">起始时间</param>
         /// <param name="dateTo">结束时间</param>
         /// <param name="caseState">案件状态</param>
         /// <param name="queryInfo">查询关键字</param>
         /// <param name="timeType">时间类型(1:上报时间;2:最新处理时间;3:任务接收时间)</param>
         /// <param name="sort">排序(up:起始时间起;down:结束时间起)</param>
         /// <param name="isManager">是否领导权限(1是;0否)</param>
         /// <param name="caseReport">是否报送(y是;n否)</param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/getCaseInfo?scanAll={scanAll}&caseLog={caseLog}&dealPerson={dealPerson}&pageIndex={pageIndex}&pageSize={pageSize}&companyName={companyName}&dateFrom={dateFrom}&dateTo={dateTo}&caseState={caseState}&queryInfo={queryInfo}&timeType={timeType}&sort={sort}&isManager={isManager}&caseReport={caseReport}&site={site}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CityServer.CaseCenter.Model.CaseInfoList> getCaseInfo(string scanAll,string caseLog,string dealPerson,int pageIndex,int pageSize,string companyName,string dateFrom,string dateTo,string caseState,string queryInfo, string timeType,string sort,string isManager,string caseReport,string site);
         #endregion

         #region 撤件
         /// <summary>
         /// 撤件
         /// </summary>
         /// <param name="id"></param>
         /// <param name="operState"></param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/caseRevoke?id={id}&operState={operState}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Status caseRevoke(int id, string operState);
         #endregion

         #region 案件管理-获取信息
         /// <summary>
         /// caseMessageList appears nowhere in the template, so it is read from the POST body. With
         /// the default bare body style and a single body parameter, the body is the serialized
         /// list itself, with no wrapping object named after the parameter.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/sendMessage", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
         Status sendMessage(List<CityServer.CaseCenter.Model.CaseMessageList> caseMessageList);
         #endregion

         #region 案件管理-根据案件编号获取信息
         /// <summary>
         /// isManager is typed as string, so any value, or none at all, passes binding. Unlike an
         /// int parameter it can never make the request fail before the operation runs, and the
         /// values it accepts are decided inside the operation.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/getConsultationInfos?caseNumber={caseNumber}&isManager={isManager}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CityServer.CaseCenter.Model.CaseMessageList> getConsultationInfos(string caseNumber,string isManager);
         #endregion

         #region 案件管理-根据案件编号设置信息状态为已读
         /// <summary>
         /// idArrs is a single string despite its plural name, so several ids must be packed into
         /// one query value in whatever form the operation parses. caseNumber is bound separately
         /// from the same query.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/setInfosIsRead?caseNumber={caseNumber}&idArrs={idArrs}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Status setInfosIsRead(string caseNumber,string idArrs);
         #endregion

         #region 案件管理-处理案件
         /// <summary>
         /// 处理案件
         /// </summary>
         /// <param name="caseNumber">案件编号</param>
         /// <param name="finishTime">办结时间</param>
         /// <param name="feedbackInfo">反馈信息</param>
         /// <param name="dealPerson">处理人员</param>
         /// <param name="caseState">案件状态</param>
         /// <param name="accepter">转交人员(办结时可不给)</param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/dealCase?caseNumber={caseNumber}&finishTime={finishTime}&feedbackInfo={feedbackInfo}&dealPerson={dealPerson}&caseState={caseState}&accepter={accepter}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Status dealCase(string caseNumber, string finishTime, string feedbackInfo, string dealPerson, string caseState, string accepter);
         #endregion

         #region 获取企业名称
         /// <summary>
         /// Takes no input, so the route alone selects the operation, and the reply is a
         /// JSON-quoted string. The route segment is spelled getCompangName, and a request must use
         /// that exact spelling to match.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/getCompangName", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string getCompangName();
         #endregion

         #region 获取领导名称
         /// <summary>
         /// Returns a Results wrapper of RoleName items for the single role named in the query. If
         /// roleName is left out of the query, it arrives as null.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/getUsersByRoleName?roleName={roleName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CityServer.CaseCenter.Model.RoleName> getUsersByRoleName(string roleName);
         #endregion

         #region 获取案件转交轨迹
         /// <summary>
         /// The only key is caseNumber from the query string. The answer comes in a Results wrapper
         /// of TransforInfo items, like the other case lookups in this region.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/getTransforInfo?caseNumber={caseNumber}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CityServer.CaseCenter.Model.TransforInfo> getTransforInfo(string caseNumber);
         #endregion

         #region 起始-结束-阶段统计
         /// <summary>
         /// 起始-结束-阶段统计
         /// </summary>
         /// <param name="pageSize">每页条数</param>
         /// <param name="pageIndex">当前页</param>
         /// <param name="flowName">案件类型</param>
         /// <param name="dateFrom">查询开始时间</param>
         /// <param name="dateTo">查询结束时间</param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/DurationStatistics?pageSize={pageSize}&pageIndex={pageIndex}&flowName={flowName}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CityServer.CaseCenter.Model.DurationInfo> DurationStatistics(string pageSize,string pageIndex,string flowName,string dateFrom,string dateTo);
         #endregion

         #region 获取案件历史记录
         /// <summary>
         /// 获取案件历史记录
         /// </summary>
         /// <param name="gisNumber"></param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/getHistoryRecord?layerName={layerName}&gisNumber={gisNumber}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CityServer.CaseCenter.Model.RecordInfo> getHistoryRecord(string layerName, string gisNumber);
         #endregion

         #region 获取案件反馈记录
         /// <summary>
         /// 获取案件反馈记录
         /// </summary>
         /// <param name="layerName">图层名称</param>
         /// <param name="gisNumber">gis点位编号</param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/getFeedbackRecord?layerName={layerName}&gisNumber={gisNumber}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CityServer.CaseCenter.Model.RecordInfo> getFeedbackRecord(string layerName, string gisNumber);
         #endregion

        #region 按三级区域--维修数据统计

        /// <summary>
        /// This operation and TotalTaskStatistics share the Maintance route prefix and the bizName,
        /// oneLevelAreaName, startDate and endDate parameters, and TotalTaskStatistics also takes
        /// areaName. The dates are plain strings, so their format is checked only inside the
        /// operation, never at binding.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintance/TotalMaintanceTotalTask?bizName={bizName}&oneLevelAreaName={oneLevelAreaName}&startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MaintainceTask> TotalMaintanceTotalTask(string bizName, string oneLevelAreaName, string startDate, string endDate);

        /// <summary>
        /// Takes only bizName and returns strings, the same kind of value that the neighbouring
        /// statistics operations accept as oneLevelAreaName.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintance/FetchOneLevelAreas?bizName={bizName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> FetchOneLevelAreas(string bizName);

        /// <summary>
        /// The route prefix is spelled Maintance, as in the two operations above, while other
        /// routes in this contract use Maintenance. Each template matches only its own spelling, so
        /// a client cannot swap one spelling for the other.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintance/TotalTaskStatistics?bizName={bizName}&oneLevelAreaName={oneLevelAreaName}&areaName={areaName}&startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MaintainceTask> TotalTaskStatistics(string bizName, string oneLevelAreaName, string areaName, string startDate, string endDate);
        #endregion

        #region 计划生成
        /// <summary>
        /// 计划生成
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/checklistPlanGenerate", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
         Status checklistPlanGenerate(CityServer.CaseCenter.Model.ChoiceScheduleTask data);
         #endregion

         #region 上传抄送记录
         /// <summary>
         /// 上传抄送记录
         /// </summary>
         /// <param name="ccInfo"></param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "PatrolPlan/addCopyGiveRecord", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
         Status addCopyGiveRecord(CityServer.CaseCenter.Model.CcInfo ccInfo);
         #endregion

         #region 删除上个月的文件
         /// <summary>
         /// 删除上个月的文件
         /// </summary>
         /// <param name="file">path  图片路径</param>
         /// <param name="startTime">开始时间</param>
         /// <param name="endTime">结束时间</param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "PatrolPlan/DelMonthBeforeFile?file={file}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Status DelMonthBeforeFile(string file, string startTime, string endTime);
         #endregion

        #region 轨迹轨迹围栏相关
        /// <summary>
        /// 启停轨迹围栏程序
        /// </summary>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "TraceFence/StopTraceFence", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string StopTraceFence();

         /// <summary>
         /// 某用户的任务围栏信息
         /// </summary>
         /// <param name="userId"></param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "TraceFence/GetUserTaskFence?userId={userId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<TraceFence> GetUserTaskFence(int userId);

         /// <summary>
         /// 围栏内轨迹点每日统计(可手动调用统计)
         /// </summary>
         /// <param name="statDate">统计日期</param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "TraceFence/InFenceDailyStatistic?statDate={statDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<int> InFenceDailyStatistic(string statDate);
        #endregion

        #region 导出计划点列表
        /// <summary>
        /// 导出计划点列表
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "ExportList?filePath={filePath}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<RalteTecCitySvr_Patrol_Standard.Entity.PlanPointInfo> ExportList(string filePath);
         #endregion

         /// <summary>
         /// 根据开始时间与结束时间查询位于该案件区域内的其他案件
         /// </summary>
         /// <param name="startTime"></param>
         /// <param name="endTime"></param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/GetRegioninfo?caseNo={caseNo}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CityServer.CaseCenter.Model.Regioninfo> GetRegioninfo(string caseNo, string startTime, string endTime);

         #region 更新数据库table中的某一个字段值
         /// <summary>
         /// Every argument, including the table name, the field name and the row id, is a query
         /// value bound as a string. The contract places no limit on any of them, so which tables,
         /// fields and id formats are accepted rests on the operation body.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "UpdateTableFieldValue?tableName={tableName}&fieldName={fieldName}&fieldValue={fieldValue}&id={id}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Status UpdateTableFieldValue(string tableName, string fieldName, string fieldValue, string id);
         #endregion

         #region 修改巡检任务数据
         /// <summary>
         /// Takes no arguments and is reached by a plain GET on its route, so nothing in the
         /// request narrows what a call does. The outcome comes back as a JSON-quoted string.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "FixPatrolTask", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string FixPatrolTask();
         #endregion

         #region 查询回单数据
         /// <summary>
         /// All five filters are strings from the query, and any that is left out arrives as null.
         /// The result is a Results wrapper of strings, so the row layout is decided by the
         /// operation, not by a typed model.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "GetFeedbackTableList?bizName={bizName}&key={key}&caseNo={caseNo}&projectNo={projectNo}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<string> GetFeedbackTableList(string bizName, string key, string caseNo, string projectNo, string type);
         #endregion

         #region 根据条件检索记录
         /// <summary>
         /// showFields, tableNames and sortFields are each one string, so lists of names must be
         /// joined into a single query value in a form the operation splits. key and value are
         /// bound as a separate pair.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "GetRecordsFromTables?showFields={showFields}&tableNames={tableNames}&key={key}&value={value}&sortFields={sortFields}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<string> GetRecordsFromTables(string showFields, string tableNames, string key, string value, string sortFields);
         #endregion

        #region 更新案件状态
        /// <summary>
        /// A parameterless GET like FixPatrolTask: nothing in the request selects which cases it
        /// touches. The outcome returns as a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateCaseState", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string UpdateCaseState();
        #endregion

         #region 维修工作台基础数据表维护
         /// <summary>
         /// userID sits in the path rather than the query, and WCF requires path-segment variables
         /// to bind to string parameters, so it cannot be retyped as int while it stays in the
         /// path. The route name ImportScheduleList differs from the method name. filePath is a
         /// query value, so spaces, ampersands and similar characters in it must be
         /// percent-encoded.
         /// </summary>
         [OperationContract]
         [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ImportScheduleList?bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&filePath={filePath}", ResponseFormat = WebMessageFormat.Json)]
         Results<string> ImportEquipmentMaintenanceScheduleList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string filePath);
        #endregion

         #region 从Excel导入DMA
         /// <summary>
         /// filePath and the four descriptors arrive as query strings on a GET. parentID is a
         /// string, so a non-numeric value is not rejected at binding, and any conversion happens
         /// in the operation.
         /// </summary>
         [OperationContract]
         [WebInvoke(Method = "GET", UriTemplate = "ImportDmaList?filePath={filePath}&parentID={parentID}&station={station}&areaType={areaType}&businessType={businessType}", ResponseFormat = WebMessageFormat.Json)]
         Results<string> ImportDmaList(string filePath,string parentID,string station,string areaType, string businessType);
         #endregion

         #region 更新巡检区域和管道的基础数据
         /// <summary>
         /// Shares the Patrol route prefix and the layerName and curDay pair with
         /// UpdateLeakPipeCoverRate. curDay is a string, so its date format is checked only in the
         /// operation.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "Patrol/UpdateAreaPipeInfo?layerName={layerName}&curDay={curDay}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string UpdateAreaPipeInfo(string layerName, string curDay);
         #endregion

         #region 更新补漏的泄露占比，和巡检任务泄露覆盖率
         /// <summary>
         /// Takes exactly the same inputs as UpdateAreaPipeInfo. The contract sets no order between
         /// the two calls, so if one depends on data the other writes, callers must keep that order
         /// themselves.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "Patrol/UpdateLeakPipeCoverRate?layerName={layerName}&curDay={curDay}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string UpdateLeakPipeCoverRate(string layerName, string curDay);
         #endregion

         #region 测试提交服务方法
         /// <summary>
         /// The route is DBUpdate/UpdateTableFieldConfig and takes no input. Like the other
         /// parameterless GET operations, it returns a JSON-quoted string.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "DBUpdate/UpdateTableFieldConfig", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string UpdateTableFieldConfig();
         #endregion

        #region 维修通报和抢险通报专用
        /// <summary>
        /// 根据数据表名和日期获取数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="status"></param>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(Method = "GET", UriTemplate = "MaintenanceNotification/GetMaintenanceNotification?type={type}&status={status}",
        ResponseFormat = WebMessageFormat.Json)]
         Results<MaintenanceNotification> GetMaintenanceNotification(string type, string status);
        #endregion
        
        #region 案件处理时长统计 档案所需
        /// <summary>
        /// 案件处理时长统计 判断案件类型设置对应的时长
        /// </summary>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/CaseHandleTimeStatistics?pageSize={pageSize}&pageIndex={pageIndex}&flowName={flowName}&dateFrom={dateFrom}&dateTo={dateTo}&caseInfo={caseInfo}&sortFields={sortFields}&direction={direction}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<CaseHandleTimeInfo> CaseHandleTimeStatistics(string pageSize, string pageIndex, string flowName, string dateFrom, string dateTo, string caseInfo, string sortFields, string direction);

        /// <summary>
        /// 导出案件处理时长统计 判断案件类型设置对应的时长
        /// </summary>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "caseService/ExportHandleTimeStatistics?pageSize={pageSize}&pageIndex={pageIndex}&flowName={flowName}&dateFrom={dateFrom}&dateTo={dateTo}&caseInfo={caseInfo}&sortFields={sortFields}&direction={direction}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<string> ExportHandleTimeStatistics(string pageSize, string pageIndex, string flowName, string dateFrom, string dateTo, string caseInfo, string sortFields, string direction);
        #endregion

        #region 聚时汇延时计算
         /// <summary>
         /// type and time are both strings, and GetUserWorkDetails takes the same time parameter. A
         /// value left out of the query arrives as null.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "GetTaskArriveInfo?type={type}&time={time}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<PatrolArriveModel> GetTaskArriveInfo(string type, string time);
        #endregion
        #region 聚时汇延时计算获取人员、时间等信息
        /// <summary>
        /// Here userID is a query variable, unlike the path variable in the schedule import route.
        /// It may therefore be omitted, and then it arrives as null instead of the request failing
        /// to match.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUserWorkDetails?userID={userID}&time={time}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PatrolDetailsModel> GetUserWorkDetails(string userID, string time);
        #endregion


        #region 公共消息管理
         /// <summary>
         /// userId is a path segment, so a request without it does not match this route at all.
         /// station is an optional query value and arrives as null when left out.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "BizCommon/{userId}/GetUserNamesByStation?station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<string> GetUserNamesByStation(string userId, string station);
        #endregion

        #region 获取通知消息列表
         /// <summary>
         /// pageSize and pageIndex are strings here, unlike the int paging arguments of
         /// GetCaseOverViewListForDrawBack. A non-numeric or missing page value therefore reaches
         /// the operation instead of failing binding. sortFields, direction and the date bounds are
         /// free strings too.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "MessageManage/GetPublicMessageListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&department={department}&reporter={reporter}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<PublicMessageInfoModel> GetPublicMessageListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string department, string reporter, string info, string dateFrom, string dateTo);
        #endregion

        

        #region 导出角色菜单
        /// <summary>
        /// 导出角色菜单
        /// </summary>
        /// <param name="sys"></param>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "RoleFunction/getRoleList?sys={sys}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<RoleAndPeopleModal> getRoleList(string sys);
        /// <summary>
        /// 导出角色菜单
        /// </summary>
        /// <param name="sys"></param>
        /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "RoleFunction/getFunctionList?sys={sys}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<FunctionModal> getFunctionList(string sys);


         /// <summary>
         /// 新角色菜单
         /// </summary>
         /// <param name="proID"></param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "RoleFunction/GetMenuByRole?proID={proID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string GetMenuByRole(string proID);

        /// <summary>
        /// Takes no input and returns a Results wrapper of strings. getRoleList and
        /// getFunctionList, by contrast, each need a sys value from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RoleFunction/GetAllSystem", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetAllSystem();
        #endregion

        #region 导出账户


         /// <summary>
         /// 导出账户
         /// </summary>
         /// <param name="accountName"></param>
         /// <returns></returns>
         [OperationContract]
         [WebInvoke(UriTemplate = "AccountOperr/AccountExport?accountName={accountName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         Results<string> AccountExport(string accountName);

        /// <summary>
        /// 导入账户
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AccountOperr/AccountImport?accountName={accountName}&filePath={filePath}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status AccountImport(string accountName, string filePath);

        #endregion

        #region 节假日插入
        /// <summary>
        /// 插入节假日数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertHoliday", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status InsertHoliday();
        #endregion

        #region 平面坐标转地理坐标
        /// <summary>
        /// 平面坐标转地理坐标
        /// </summary>
        /// <param name="tableName">点表名称</param>
        /// <param name="xField">坐标x字段名</param>
        /// <param name="yField">坐标y字段名</param>
        /// <param name="dbCon">表所在数据库的连接</param>
        /// <param name="idName">更新区分id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PlaneCoordinateTransformation?tableName={tableName}&xField={xField}&yField={yField}&dbCon={dbCon}&idName={idName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status PlaneCoordinateTransformation(string tableName,string xField,string yField,string dbCon,string idName);
        #endregion

        #region 紧急维修处理接口
        /// <summary>
        /// 设备抢修接口
        /// </summary>
        /// <param name="RepairNum">编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EmentRepair/GetEmentRepairInfo?RepairNum={RepairNum}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EmentRepairInfo> GetEmentRepairInfo(string RepairNum);
        #endregion

        #region 手机端地图方案

        /// <summary>
        /// 添加用户到资源中心地图方案中
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userList"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MapSolution/AddUserToMap?id={id}&userList={userList}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string AddUserToMap(string id, string userList);
        /// <summary>
        /// 获取所有项目类型
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MapSolution/GetTransParams", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<KeyValue> GetTransParams();
        /// <summary>
        /// 获取筛选条件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MapSolution/GetBDCityName?fileName={fileName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<KeyValue> GetBDCityName(string fileName);
        #endregion
        #region 二维码扫描登录
        /// <summary>
        /// 收到app登录账户信息，保存到签名表中
        /// </summary>
        /// <param name="code"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeLogin/ChangeToken?code={code}&username={username}&token={token}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status ChangeToken(string code, string username, string token);
        /// <summary>
        /// 创建本次登录的二维码，返回二维码图片的绝对地址
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeLogin/CreateQrcode", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String CreateQrcode();
        /// <summary>
        /// 扫码成功后，执行该方法
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeLogin/AfterSaoMa?code={code}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String AfterSaoMa(string code);
        /// <summary>
        /// 主机循环检查本次二维码的状态
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeLogin/CheckQrcodeStatus?code={code}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String CheckQrcodeStatus(string code);
        /// <summary>
        /// 取消登录
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeLogin/CancelLogin?code={code}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String CancelLogin(string code);
        #endregion

        #region 离线文件包打包
        #region 查询打包任务
        /// <summary>
        /// 查询打包任务状态
        /// </summary>
        /// <param name="projName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OffLineTask/QueryTaskState?projName={projName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string QueryTaskState(string projName);
        #endregion
        #region 增加打包任务信息
        /// <summary>
        /// 增加打包任务信息，用于二级站open_offline_data.jsp使用
        /// </summary>
        /// <param name="projName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OffLineTask/AddTaskInfo?projName={projName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string AddTaskInfo(string projName);
        #endregion
        #region 更新打包任务信息
        /// <summary>
        /// 更新打包任务信息，用于二级站close_offline_data.jsp修改打包任务状态
        /// </summary>
        /// <param name="projName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OffLineTask/UpdateTaskInfo?projName={projName}&taskState={taskState}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string UpdateTaskInfo(string projName,string taskState);
        #endregion
        #region 删除打包任务信息
        /// <summary>
        /// 删除打包任务信息，用于二级站clear.jsp使用
        /// </summary>
        /// <param name="projName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OffLineTask/DelTaskInfo?projName={projName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string DelTaskInfo(string projName);
        #endregion
        #endregion

        #region 抢险人员签到状态
        /// <summary>
        /// 每日10点执行，吧每个在岗的抢险人员更新为可接单状态
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "RefreshPatrolerState", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string RefreshPatrolerState();
        #endregion
#region  更新普通用户到工作流角色表
        /// <summary>
        /// oldDb and newDb are both plain query strings. Whatever identifies each database must be
        /// passed in the URL on every call, and the contract applies no default.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UserRoleDataMigrate?oldDb={oldDb}&newDb={newDb}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string UserRoleDataMigrate(string oldDb, string newDb);
#endregion
#region 根据工单编号更新工作流状态表的节点
        /// <summary>
        /// 根据工单编号更新工作流状态表的节点
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateCaseFlowSataeTableForNodeName", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string UpdateCaseFlowSataeTableForNodeName();
        #endregion
#region 设备数据共享
        #region 更新设备字段属性查询台账生命周期/设备生命周期
        /// <summary>
        /// 更新设备字段属性查询台账生命周期
        /// </summary>
        /// <param name="gisCode">设备gis编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDeviceLifecycleByGisCode?gisCode={gisCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DeviceLifecycleModel> GetDeviceLifecycleByGisCode(string gisCode);
        /// <summary>
        /// 更新设备字段属性查询台账、设备生命周期
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncDeviceLifecycle", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncDeviceLifecycle();
        #endregion
#endregion
        #region 维修工作台基础数据表维护
        /// <summary>
        /// Has the same region title as the schedule import but its own route, ImportArea, with no
        /// path variable. isShowThree and type are strings, so the values they accept are fixed
        /// only inside the operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportArea?filePath={filePath}&parentID={parentID}&userID={userID}&userName={userName}&businessType={businessType}&isShowThree={isShowThree}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ImportArea(string filePath, string parentID, string userID, string userName, string businessType, string isShowThree, string type);
        #endregion
#region 更新地块历史数据
         /// <summary>
         /// year is a string, so a value such as 20x4 is not refused at binding. Any parsing into a
         /// number happens in the operation.
         /// </summary>
         [OperationContract]
         [WebInvoke(UriTemplate = "UpdateLandHistoryData?year={year}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         string UpdateLandHistoryData(string year);
#endregion

        #region 小程序获取openid
        /// <summary>
        /// The declared return type System.String is the same type as string, so the JSON reply is
        /// a quoted string. js_code is the only input.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetWxAppletOpenid?js_code={js_code}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String GetWxAppletOpenid(string js_code);
        #endregion
        
        #region 钉钉授权获取token
        /// <summary>
        /// The caller supplies appkey and secret in the query of each request, alongside js_code,
        /// rather than the contract fixing them. All three must be percent-encoded if they contain
        /// reserved characters.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDdAppletOpenid?appkey={appkey}&secret={secret}&js_code={js_code}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String GetDdAppletOpenid(string appkey,string secret, string js_code);
        #endregion
        #region 绑定用户工作平台账号openid
        /// <summary>
        /// Takes username, openid and type. OpenidGetToken takes the same openid and type pair, and
        /// UnBindAppletOpenid takes a userId with type instead of a username.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "BindAppletOpenid?username={username}&openid={openid}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String BindAppletOpenid(string username, string openid, string type);
        #endregion
        #region 获取carret
        /// <summary>
        /// Needs only openid and type, with no username in the request. The answer comes back as a
        /// JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "OpenidGetToken?openid={openid}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String OpenidGetToken(string openid, string type);
        #endregion
         #region 钉钉签名
        /// <summary>
        /// Returns a MinAppConfig object, which is serialized as a JSON object rather than as a
        /// quoted string. url is itself a URL placed inside this query, so its own question mark
        /// and ampersands must be percent-encoded. Otherwise the outer query splits it, and agentId
        /// and corpId bind to the wrong text.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDdSignature?appkey={appkey}&secret={secret}&url={url}&agentId={agentId}&corpId={corpId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        MinAppConfig GetDdSignature(string appkey, string secret, string url, string agentId, string corpId);
        #endregion
         #region 企业微信
        /// <summary>
        /// Takes a corpid, secret and code on each request and returns a plain JSON-quoted string,
        /// not a MinAppConfig like the two signature operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetQywqID?corpid={corpid}&secret={secret}&code={code}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string GetQywqID(string corpid, string secret, string code);
         #endregion
        #region 企业微信签名
        /// <summary>
        /// Mirrors GetDdSignature without an appkey, taking secret, url, agentId and corpId. The
        /// same rule applies: the embedded url must be percent-encoded so that its own query
        /// survives.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetQywxSignature?secret={secret}&url={url}&agentId={agentId}&corpId={corpId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        MinAppConfig GetQywxSignature(string secret, string url, string agentId, string corpId);
        #endregion
        #region 企业微信获取用户列表
        /// <summary>
        /// The result type is written with the full CityServer.Lawer prefix, so it is that
        /// namespace's Results wrapper of UserList items. The credentials come from the query on
        /// each request.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetQywxUserList?secret={secret}&corpId={corpId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<UserList> GetQywxUserList(string secret, string corpId);
        #endregion
        #region 钉钉获取用户列表
        /// <summary>
        /// Has the same result type as GetQywxUserList, but is keyed by appkey and secret instead
        /// of by secret and corpId.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDdUserList?appkey={appkey}&secret={secret}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<UserList> GetDdUserList(string appkey, string secret);
        #endregion
#region 手机短信登录
        /// <summary>
        /// phone and code both travel in the query string of a GET. The string reply is
        /// JSON-quoted, so a caller must parse it as JSON before reading its content.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PhoneMessageLogin?phone={phone}&code={code}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string PhoneMessageLogin(string phone,string code);
        /// <summary>
        /// Takes only a login name from the query and returns a JSON-quoted string. The operation
        /// decides whom to message and how.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SendMessageByUserName?loginName={loginName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string SendMessageByUserName(string loginName);
#endregion
        #region 短信点击链接双验证登录
        /// <summary>
        /// Returns a raw Message, so the JSON formatter named in ResponseFormat is not applied to
        /// the reply, and the operation builds the body and content type itself. All ten values are
        /// separate query variables. The parameter list continues on the next line, and binding is
        /// by name, not by position.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DoubleCheckLogin?username={username}&password={password}&client={client}&referer={referer}&ip={ip}&expiration={expiration}&callback={callback}&skipMenuTest={skipMenuTest}&keyID={keyID}&code={code}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message DoubleCheckLogin(string username,string password,string client,string referer,string ip,string expiration,string callback,
           string skipMenuTest,string keyID,string code);
        /// <summary>
        /// The POST counterpart takes a single DoubleCheckModal from the request body, since no
        /// template variable names it. It also returns a raw Message that the operation builds.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DoubleCheckLoginPOST", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DoubleCheckLoginPOST(DoubleCheckModal data);
        #endregion

        #region 出工人员考勤管理
        /// <summary>
        /// 计算人员出勤时长
        /// </summary>
        /// <param name="filePath">导出Excel的完整路径</param>
        /// <param name="month">要统计的月份，格式应为yyyy-MM</param>
        /// <param name="userName">用户姓名，默认为空字符串，用于指定指输出特定人员的统计表</param>
         [OperationContract]
         [WebInvoke(UriTemplate = "CaculateOutWorkTime?filePath={filePath}&month={month}&userName={userName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
         List<string> CaculateOutWorkTime(string filePath, string month, string userName);
        #endregion
      #region 短信点击链接带验证码双验证登录
        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <returns>返回验证码</returns> 
        [OperationContract]
        [WebInvoke(UriTemplate = "GetVerificationCode", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        VerificationCodeModal GetVerificationCode();

        /// <summary>
        /// 带验证码输入框登录
        /// </summary>
        /// <param name="password">密码</param>
        /// <param name="username">用户名</param>
        /// <param name="client"></param>
        /// <param name="referer"></param>
        /// <param name="ip"></param>
        /// <param name="expiration"></param>
        /// <param name="callback"></param>
        /// <param name="skipMenuTest"></param>
        /// <param name="keyID"></param>
        /// <param name="code"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "VerificationCodeCheckLogin?username={username}&password={password}&client={client}&referer={referer}&ip={ip}&expiration={expiration}&callback={callback}&skipMenuTest={skipMenuTest}&keyID={keyID}&code={code}&key={key}&rsaUser={rsaUser}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message VerificationCodeCheckLogin(string username, string password, string client, string referer, string ip, string expiration, string callback,
           string skipMenuTest, string keyID, string code,string key,string rsaUser);
        #endregion


        #region 导出抢修重点核心区域关键点
        /// <summary>
        /// 导出抢修重点核心区域关键点
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportKeyPointList?filePath={filePath}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<KeyPointModal> ExportKeyPointList(string filePath);
        #endregion
        #region 通过表和字段获取下拉框数据
        /// <summary>
        /// table and field select where the values come from. Both are strings bound from the query
        /// with no constraint in the contract, and the values come back as a Results wrapper of
        /// strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetTableFieldData?table={table}&field={field}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<String> GetTableFieldData(string table, string field);
        #endregion
        #region 获取角色的人员树 根据项目配置的人员树格式不一样
        /// <summary>
        /// Returns a TreeNodeSerializable directly rather than inside a Results wrapper, so a
        /// caller reads the tree object at the top level of the JSON reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRoleManData?role={role}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        TreeNodeSerializable GetRoleManData(string role);
        /// <summary>
        /// Returns a bare List of strings, which serializes as a plain JSON array with no status
        /// fields around it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSonDepartment?name={name}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetSonDepartment(string name);
        #endregion
        #region 到达计划点
        /// <summary>
        /// 到达计划点
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        /// <param name="arriveMan"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ArrivePointByID?id={id}&userId={userId}&arriveMan={arriveMan}&location={location}&accuracy={accuracy}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string ArrivePointByID(string id,string userId,string arriveMan,string location,string accuracy);

        /// <summary>
        /// userId and position are both strings from the query. position is a single value, so any
        /// composite location must be packed into that one string and percent-encoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetUserOnline?userId={userId}&position={position}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string SetUserOnline(string userId,string position);
        #endregion
        #region 案件回退
        /// <summary>
        /// Takes eventNo, caseNo, nodeName and caseNos as separate query variables. Each may be
        /// absent from the request and then arrives as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ReviewOverViewCase?eventNo={eventNo}&caseNo={caseNo}&nodeName={nodeName}&caseNos={caseNos}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string ReviewOverViewCase(string eventNo, string caseNo, string nodeName, string caseNos);
        
        /// <summary>
        /// The operation is declared POST, yet all three arguments are bound from the query string,
        /// so no request body is read for them. The parameter order differs from the template
        /// order, which does no harm because template variables bind to parameters by name.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseBackCase?nodeName={nodeName}&caseNos={caseNos}&opinion={opinion}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        string CaseBackCase(string caseNos,string nodeName,string opinion);
        /// <summary>
        /// pageSize and pageIndex are ints, so a non-numeric value makes the request fail during
        /// binding, before the operation runs. The other twelve filters are strings. The date
        /// variables are spelled reporDateFrom and reporDateTo, and a request must use those names
        /// for the dates to bind.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetCaseOverViewListForDrawBack?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&caseState={caseState}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseDrawBackListModal> GetCaseOverViewListForDrawBack(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string station, string eventState, string eventInfo, string reporDateFrom, string reporDateTo, string flowName, string caseState);
        #endregion
        #region 微信解绑openid
        /// <summary>
        /// Keyed by userId and type rather than by openid, unlike BindAppletOpenid and
        /// OpenidGetToken. The reply is a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UnBindAppletOpenid?userId={userId}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String UnBindAppletOpenid(string userId, string type);
        #endregion

        #region 生命周期配置
        /// <summary>
        /// 获取生命周期配置集合
        /// </summary>
        /// <returns></returns>
        [WebGet(UriTemplate = "EmentLifeCycle/GetLayerConfigs?name={name}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Results<LayerConfig> GetLayerConfigs(string name);

        /// <summary>
        /// 添加生命周期配置
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EmentLifeCycle/AddLayerConfig", ResponseFormat = WebMessageFormat.Json)]
        Status AddLayerConfig(LayerConfig config);

        /// <summary>
        /// 修改生命周期配置
        /// </summary>
        /// <param name="config">生命周期配置类</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EmentLifeCycle/UpdateLayerConfig", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateLayerConfig(LayerConfig config);

        /// <summary>
        /// 删除生命周期配置
        /// </summary>
        /// <param name="id">生命周期配置ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "EmentLifeCycle/DelLayerConfigs?Id={Id}", ResponseFormat = WebMessageFormat.Json)]
        Status DelLayerConfigs(string Id);

        /// <summary>
        /// A WebGet with no UriTemplate routes by the operation name, so the path is
        /// CM_Event_LoadLifeCycleTable. It takes no bound parameters, so nothing from the URI
        /// reaches it as an argument. The Message return means no formatter shapes the reply, and
        /// ParameOperatorBehavior is attached to this operation alone.
        /// </summary>
        [WebGet]
        [ParameOperatorBehavior]
        [OperationContract]
        Message CM_Event_LoadLifeCycleTable();

        /// <summary>
        /// 获取生命周期（阀门）
        /// </summary>
        /// <param name="No">阀门编号</param>
        /// <param name="layerName">图层名称</param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EmentLifeCycle/GetLifeCycleOfValve?No={No}&layerName={layerName}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Results<LifeCycleModel> GetLifeCycleOfValve(string No, string layerName);

        /// <summary>
        /// 获取阀门历史和操作计划
        /// </summary>
        /// <param name="No">阀门编号</param>
        /// <param name="layerName">图层名称</param>
        /// <param name="type">类型   1代表历史数据 2代表操作计划</param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EmentLifeCycle/GetHistroyOfValve?No={No}&layerName={layerName}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Results<string> GetHistroyOfValve(string No, string layerName, string type);

        /// <summary>
        /// 自动填充巡检效率
        /// </summary>
        /// <param name="isAll">是否是全部</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EmentLifeCycle/AutofillInspection?isAll={isAll}", ResponseFormat = WebMessageFormat.Json)]
        Status AutofillInspection(bool isAll);
        #endregion
    }
}
