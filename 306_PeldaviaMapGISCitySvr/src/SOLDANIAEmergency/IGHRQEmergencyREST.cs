/*
 * Declares the HTTP contract of an emergency and gas-network service, while the class that
 * implements it does the work. WebGet or WebInvoke binds each operation to a URL, and each carries
 * a CityOperationInterceptor value. Inputs arrive as query-string values, as one data-contract
 * request body, or as a raw Stream that the implementation must read and parse itself. The
 * operations cover accident analysis (valve closing or leak), lookup of affected users, listing
 * and handing over cases, patrol plans and statistics, and sending mail through groups and
 * templates. Every operation down to GetHistoryCaseInfo carries InterceptionType.Allow, and every
 * later one carries InterceptionType.CaseOperator.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.IO;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityWorkFlow;
using Peldavia.MapGISCitySvr.SOLDANIABusiness;
using MelveTec.WorkFlowDotNet.Utility;
using TelnoDex;
using TalreLia;
using Robot;
using CityServer.Lawer;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// Each member is an operation because it also carries OperationContract. WebGet members answer
    /// HTTP GET and bind arguments from the query string. WebInvoke members that name no Method
    /// default to POST. Where no UriTemplate is given, the URL is the method name plus one query
    /// pair per parameter, so renaming a method or parameter changes the URL that clients must
    /// call.
    /// </summary>
    [ServiceContract]
    public interface IGHRQEmergencyREST
    {
        #region 事故分析

        /// <summary>
        /// 事故分析
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="geometry">集合数据</param>
        /// <param name="mapExtent">当前屏幕范围</param>
        /// <param name="imageDisplay">返回的图片参数</param>
        /// <param name="tolerance">如果图层为空或查询不到图层下的记录集，则返回查询点10米范围内的结果集</param>
        /// <param name="type">closeValve关阀分析，leak泄漏分析</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Allow)]
        AccidentForGasResult SquibAnalysisSimple(string mapServerName, string geometry, string type, string mapExtent, string imageDisplay, string tolerance);

        /// <summary>
        /// 事故分析
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers">图层集合</param>
        /// <param name="geometryType">集合类型，为枚举值（点1，线2，面3）</param>
        /// <param name="geometry">集合数据</param>
        /// <param name="mapExtent">当前屏幕范围</param>
        /// <param name="imageDisplay">返回的图片参数</param>
        /// <param name="tolerance">如果图层为空或查询不到图层下的记录集，则返回查询点10米范围内的结果集</param>
        /// <param name="sr">筛选关阀点的半径</param>
        /// <param name="valveNods">计算最小点的关阀点集合，由@、，组成，多个阀门，@、隔开，点坐标，</param>
        /// <param name="type">closeValve关阀分析，leak泄漏分析</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SquibAnalysis?mapServerName={mapServerName}&layers={layers}&geometryType={geometryType}&geometry={geometry}&mapExtent={mapExtent}&imageDisplay={imageDisplay}&tolerance={tolerance}&sr={sr}&valveNods={valveNods}&type={type}")]
        [CityOperationInterceptor(InterceptionType.Allow)]
        AccidentForGasResult SquibAnalysis(string mapServerName, string layers, string geometryType, string geometry, string mapExtent, string imageDisplay, Int32 tolerance, Int32 sr, string valveNods, string type);


        /// <summary>
        /// 事故分析
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers">图层集合</param>
        /// <param name="geometryType">集合类型，为枚举值（点1，线2，面3）</param>
        /// <param name="geometry">集合数据</param>
        /// <param name="mapExtent">当前屏幕范围</param>
        /// <param name="imageDisplay">返回的图片参数</param>
        /// <param name="tolerance">如果图层为空或查询不到图层下的记录集，则返回查询点10米范围内的结果集</param>
        /// <param name="sr">筛选关阀点的半径</param>
        /// <param name="valveNods">计算最小点的关阀点集合，由@、，组成，多个阀门，@、隔开，点坐标，</param>
        /// <param name="type">closeValve关阀分析，leak泄漏分析</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SquibAnalysis2?mapServerName={mapServerName}&layers={layers}&geometryType={geometryType}&geometry={geometry}&mapExtent={mapExtent}&imageDisplay={imageDisplay}&tolerance={tolerance}&sr={sr}&valveNods={valveNods}&type={type}")]
        [CityOperationInterceptor(InterceptionType.Allow)]
        AccidentForGasResult SquibAnalysis2(string mapServerName, string layers, string geometryType, string geometry, string mapExtent, string imageDisplay, Int32 tolerance, Int32 sr, string valveNods, string type);


        #endregion

        #region 用于处理未定责燃气报警推送受影响燃具信息推送

        /// <summary>
        /// 根据场站编号获取受影响的类表
        /// </summary>
        /// <param name="StandpipeNos">以，伏分割的场站编号字符</param>
        /// <param name="GisField">指定地址的字段域特征</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryEffectUserIds?StandpipeNos={StandpipeNos}&GisField={GisField}")]
        [CityOperationInterceptor(InterceptionType.Allow)]
        UserIdResult QueryEffectUserIds(string StandpipeNos, string GisField);

        /// <summary>
        /// 根据场站编号获取受影响的类表
        /// </summary>
        /// <param name="stream">以，伏分割的场站编号字符</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "QueryEffectUserIds")]
        [CityOperationInterceptor(InterceptionType.Allow)]
        UserIdResult QueryEffectUserIdsPost(Stream stream);

        /// <summary>
        /// 根据燃气户Id获取受影响的用户的基本信息
        /// </summary>
        /// <param name="UserIds">以，伏分割的燃气户Id</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryEffectUserInfo?UserIds={UserIds}")]
        [CityOperationInterceptor(InterceptionType.Allow)]
        QueryUserResult QueryEffectUserInfo(string UserIds);
        /// <summary>
        /// 根据燃气户Id获取受影响的用户的基本信息
        /// </summary>
        /// <param name="stream">以，伏分割的燃气户Id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "QueryEffectUserInfo")]
        [CityOperationInterceptor(InterceptionType.Allow)]
        QueryUserResult QueryEffectUserInfoPost(Stream stream);
        #endregion

        // 查询历史案件
        /// <summary>
        /// 查询历史案件
        /// </summary>
        /// <param name="QueryFields">查询字段，如果为Null则返回所有字段</param>
        /// <param name="OrderField">需要排序的字段名称，如果为空则默认EventTime，如果为多个字段则使用逗号分割</param>
        /// <param name="TimeField">时间字段名称</param>
        /// <param name="startDate">起始时间范围</param>
        /// <param name="endDate">终止时间范围</param>
        /// <returns>返回的字典集合结果集，如果发生错误则返回null;如果没有要返回的结果则返回一个IList(0)</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryCaseInfo?QueryFields={QueryFields}&OrderField={OrderField}&TimeField={TimeField}&startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Allow)]
        HistoryCaseInfoResult GetHistoryCaseInfo(string QueryFields, string OrderField, string TimeField, string startDate, string endDate);


        #region "24.接出处警"
        #region "24.1接出处警-应急接警"

        /// <summary>
        /// GET at the default template, so all six filters are query pairs named exactly like the
        /// parameters. Unlike GetHistoryCaseInfo, this takes no OrderField but narrows the case
        /// query by depart and userID. It shares the HistoryCaseInfoResult return type, so clients
        /// can parse both the same way.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        HistoryCaseInfoResult GetGWBHistoryCaseInfo
            (
                string QueryFields,
                string TimeField,
                string startDate,
                string endDate,
                string depart,
                string userID
            );

        /// <summary>
        /// Same route shape as GetGWBHistoryCaseInfo but without QueryFields or TimeField. Only the
        /// date range, department and user reach the implementation, so the field and time-column
        /// choice is made on the server side rather than by the caller.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        HistoryCaseInfoResult GetGWBHistoryCaseInfoV2
            (
                string startDate,
                string endDate,
                string depart,
                string userID
            );

        /// <summary>
        /// The department is passed by name, not by ID. GetPatrolUserListByDepartID below takes an
        /// ID and returns the same DepartUserListResult type.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        DepartUserListResult GetUserListByDepartName(
            string departName
           );

        #endregion

        #region "24.2接出处警-热线转报"

        /// <summary>
        /// WebInvoke with no Method, so this is a POST. userID, flowName and nextStepName are bound
        /// from the query string in the template. The one remaining parameter, the
        /// HotlineReportEvent, is deserialized from the request body, so clients must send it as
        /// the body in the endpoint's message format.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotlineReportAndHandOver?userID={userID}&flowName={flowName}&nextStepName={nextStepName}")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt HotlineReportAndHandOver(HotlineReportEvent hotlineEvent, string userID, string flowName, string nextStepName);

        #endregion

        #region "24.3接出处警-临时登记转报"

        /// <summary>
        /// Bound the same way as HotlineReportAndHandOver: a POST with the three workflow values in
        /// the query and a TemporaryReportEvent as the body. The two differ only in the event type
        /// they accept.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "TemporaryReportAndHandOver?userID={userID}&flowName={flowName}&nextStepName={nextStepName}")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt TemporaryReportAndHandOver(TemporaryReportEvent temporaryEvent, string userID, string flowName, string nextStepName);

        #endregion

        #region "24.4接出处警-事件管理"
        /// <summary>
        /// userID, pageSize and pageIndex are int, so a value that does not convert to an integer
        /// fails binding before the method runs. start and end stay as strings and must be parsed
        /// by the implementation. eventSource narrows the list by the case's source.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultFlowDataTable FetchDoingCaseList1
        (
            int userID,
            string eventSource,
            string start,
            string end,
            int pageSize,
            int pageIndex
        );
        #endregion

        #region "24.5接出处警-抢修单管理"

        /// <summary>
        /// Paged like FetchDoingCaseList1 but filtered by a free key instead of eventSource. The
        /// int parameters fail binding on non-numeric text, while the date bounds arrive as raw
        /// strings.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultFlowDataTable FetchOverViewCaseList(
            int userID,
            string key,
            string start,
            string end,
            int pageSize,
            int pageIndex
        );
        #endregion
        #region "24.6应急案件查询"
        /// <summary>
        /// Takes only the user as an int and has no paging or date range, so whatever the
        /// implementation selects comes back in one ResultDataTable.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultDataTable FetchYJDoingCaseList(int userID);
        #endregion

        #endregion
        #region "25.已处警案件"
        #region "25.1已处警案件-业务办结"
        /// <summary>
        /// Mirrors FetchDoingCaseList1 parameter for parameter, including the int binding of
        /// userID, pageSize and pageIndex. It is the finished-case counterpart of that list.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultFlowDataTable FetchDoneCaseList1
       (
           int userID,
           string eventSource,
           string start,
           string end,
           int pageSize,
           int pageIndex
       );

        #endregion
        #region "25.2已处警案件-监管办结"
        /// <summary>
        /// Unlike the other paged case lists, this takes no userID, so the result cannot be
        /// narrowed to a caller through the parameters; only source, date range and paging reach
        /// it.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultFlowDataTable FetchAssessLookCaseList(string eventSource, string start, string end, int pageSize, int pageIndex);

        #endregion
        #endregion

        #region "26.案件具体流程就图"

        /// <summary>
        /// Looks up one case's detail by its case number string, passed as the caseNo query value.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        EventCaseDetailResult GetGDDetailByCaseNo(string caseNo);

        #endregion

        #region "27.反馈报告"

        /// <summary>
        /// Returns the feedback entries for a single case number in a FeedBackListResult.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        FeedBackListResult GetFeedBackListByCaseNo(string caseNo);

        /// <summary>
        /// Takes no arguments and shares FeedBackListResult with GetFeedBackListByCaseNo, so both
        /// feed the same client-side list handling.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        FeedBackListResult GetRealTimeFeedBackList();

        /// <summary>
        /// A GET that takes one feedback ID and returns only an Rnt status; the ID is a string, so
        /// no numeric check happens at binding.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt ReadFeedBackByID(string ID);

        #endregion

        #region "28.案件查询"
        /// <summary>
        /// 案件查询（无字段别名）
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultFlowDataTable FetchCaseProcedure1(string caseNo);

        /// <summary>
        /// 从“内勤-热点信息-应急接警-”中修改案件等级
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt EditCaseAccidentLevel(string caseNo, string level);

        #endregion

        #region "29.案件总结"
        /// <summary>
        /// POST at the default template CaseSumUp. Its single parameter is the whole request body,
        /// deserialized as CaseSumUpData.
        /// </summary>
        [OperationContract]
        [WebInvoke]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt CaseSumUp(CaseSumUpData sumUpData);


        /// <summary>
        /// Read counterpart of CaseSumUp: returns the summary stored for a case number wrapped in
        /// CaseSumUpDataResult.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        CaseSumUpDataResult GetSumUpDataByCaseNo(string caseNo);

        #endregion

        #region "30.应急指挥-疏导响应"
        /// <summary>
        /// A GET that takes a case, the flow and step names and a display name, and returns an Rnt
        /// status. All values travel in the query string.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt LaunchEmergency(string caseNo, string flowName, string stepName, string trueName);
        #endregion

        #region "31.应急指挥-抢修响应"
        /// <summary>
        /// Same shape as LaunchEmergency with an extra planName, so the caller chooses which plan
        /// is started for the case.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt LaunchPlan(string caseNo, string flowName, string stepName, string planName, string trueName);
        #endregion

        #region "32.案件指挥-案件流转过程"

        /// <summary>
        /// Takes no filter at all and returns a CaseEmergencyRecordList.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        CaseEmergencyRecordList GetYJCaseOperateList();

        #endregion

        #region "33.结束案件指挥"
        /// <summary>
        /// 结束案件指挥
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt CloseCaseEmergency(string caseNo, string userID, string userName);


        #endregion

        #region "34.获取巡检部门信息列表"

        /// <summary>
        /// Parameterless GET returning departments, whose IDs can feed GetPatrolUserListByDepartID
        /// and GetPatrolStatisData.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        DepartListResult GetPatrolDeparts();

        #endregion

        #region "35.获取配置的巡检组"
        /// <summary>
        /// Parameterless; which groups come back is decided entirely on the server.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        DepartUserListResult GetConfigDepartUsers();
        #endregion

        #region "36.巡检人员管理"

        /// <summary>
        /// departID is a string, so IDs are passed through without numeric conversion at binding.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        DepartUserListResult GetPatrolUserListByDepartID(string departID);

        #endregion

        #region "37.巡检日志和公告"

        /// <summary>
        /// dailyType, userID and date are all strings, so the date format is whatever the
        /// implementation parses; nothing is checked at binding.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        PatrolDailyDataResult GetPatrolDaily(string dailyType, string userID, string date);

        /// <summary>
        /// Same parameters and result type as GetPatrolDaily, so clients can switch between the two
        /// by changing only the operation name in the URL.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        PatrolDailyDataResult GetPatrolDailyV1(string dailyType, string userID, string date);


        #endregion

        #region "38.巡检计划查询以及保存"
        /// <summary>
        /// 添加检查点
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerName"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        RtnEditCheckPoint AppendCheckPoint(
            string mapServerName,
            string layerName,
            string fieldName,
            string fieldValue,
            double dx,
            double dy);

        /// <summary>
        /// 编辑检查点
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerName"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="nOID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        RtnEditCheckPoint EditCheckPoint(string mapServerName,
            string layerName,
            string fieldName,
            string fieldValue,
            double dx,
            double dy,
            long nOID);

        /// <summary>
        /// GET with nine query values. The map, layer, field and coordinates match
        /// AppendCheckPoint's inputs, and userID, userName and areaID are added. dx and dy bind as
        /// double, so non-numeric coordinates fail before the method runs.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt AddCheckPointAndPlan(string userID, string userName, string areaID, string mapServerName, string layerName, string fieldName, string fieldValue, double dx, double dy);

        #endregion
        #region "燃气巡检自动分配"
        /// <summary>
        /// Parameterless GET returning only an Rnt status. Whatever it dispatches is chosen
        /// entirely inside the implementation.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt GasAutoDispatchPlan();
        #endregion
        #region 计划相关添加或者修改操作
        /// <summary>
        /// 获取计划
        /// </summary>
        /// <param name="planID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        GasPlanDataResult GetGasPatrolPlanByID(string planID);

        /// <summary>
        /// POST whose body is a single GasPlanData, the same type GetGasPatrolPlanByID returns
        /// inside GasPlanDataResult.
        /// </summary>
        [OperationContract]
        [WebInvoke]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt EditGasPatrolPlan(GasPlanData planData);

        /// <summary>
        /// POST whose body is a list of GasPlanData, so several plans arrive in one request. An
        /// empty list is still a valid body.
        /// </summary>
        [OperationContract]
        [WebInvoke]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt AddGasPatrolPlans(List<GasPlanData> planDataList);
        #endregion

        #region "39.获取图层最后更新时间"
        /// <summary>
        /// Returns a plain string-to-string dictionary rather than a result wrapper, so there is no
        /// status field for the client to check.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Dictionary<string, string> GetMapFileModifyTime();
        #endregion

        #region "40.获取巡检统计数据"

        /// <summary>
        /// departID with a start and end month as strings, returning a PatrolStatisDataResult. The
        /// month format is left to the implementation to parse.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        PatrolStatisDataResult GetPatrolStatisData(string departID, string reportStartMonth, string reportEndMonth);

        #endregion

        #region "41.巡检数据月度统计"
        /// <summary>
        /// 巡检数据月度统计
        /// </summary>
        /// <param name="statisMonth"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt AutoPatrolStatistics(string statisMonth);

        /// <summary>
        /// Same single statisMonth argument and Rnt result as AutoPatrolStatistics. It is exposed
        /// as a separate route, so the two can be called independently.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt AutoPatrolStatisticsV1(string statisMonth);

        #endregion

        #region "42.查询指定部门月份的巡检统计数据"
        /// <summary>
        /// Single department and single month, unlike GetPatrolStatisData, which takes a month
        /// range.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        PatrolStatisDataResult GetDepartMonthStatisticsData(string departID, string reportMonth);

        /// <summary>
        /// Same arguments and result type as GetDepartMonthStatisticsData under a separate route.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        PatrolStatisDataResult GetDepartMonthStatisticsData2(string departID, string reportMonth);

        /// <summary>
        /// A further route with the same signature as GetDepartMonthStatisticsData2, which lets
        /// clients pick between them by name only.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        PatrolStatisDataResult GetDepartMonthStatisticsData2V1(string departID, string reportMonth);
        #endregion

        #region "43.保存页面修改的指定部门月份的巡检统计数据"
        /// <summary>
        /// POST with departID in the query and a PatrolStatisDataResult as the body. That is the
        /// type the month statistics getters return, so a client can edit what it fetched and post
        /// it back.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditDepartMonthStatisticsData?departID={departID}")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt EditDepartMonthStatisticsData(string departID, PatrolStatisDataResult obj);

        /// <summary>
        /// Bound exactly like EditDepartMonthStatisticsData, under its own UriTemplate path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditDepartMonthStatisticsDataV1?departID={departID}")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt EditDepartMonthStatisticsDataV1(string departID, PatrolStatisDataResult obj);

        #endregion

        #region 64.查询指定硬件设备的软件名称id
        /// <summary>
        /// 查询指定硬件设备的软件名称id
        /// </summary>
        /// <param name="phoneAppName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        PhoneSoftRecordResult GetPhoneSoftRecord(string phoneAppName);
        #endregion

        #region 通知案件
        /// <summary>
        /// 查询通知流程必要信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        string CreateNoticeCase(string userID);

        /// <summary>
        /// 查询派发人指定的人员列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        TreeNodeSerializable GetNoticeUserList(string userID, string caseNo);

        /// <summary>
        /// 派发通知案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userTrueName"></param>
        /// <param name="caseNo"></param>
        /// <param name="caseNo2"></param>
        /// <param name="nextActiveID"></param>
        /// <param name="undertakeman"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt NoticeCase(string userID, string userTrueName, string caseNo, string caseNo2, string nextActiveID, string undertakeman);

        /// <summary>
        /// 通知案件-派发通知-已派发通知查询
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultDataTable FetchTZDoingCaseList(int userID);

        /// <summary>
        /// 通知案件-派发通知-已通知查询
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultDataTable FetchTZDoneCaseList(int userID);
        #endregion

        #region 完成待核实案件
        /// <summary>
        /// 通知案件-派发通知-完成已到达的案件
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt FinishNoticeCases();
        #endregion

        #region "查询案件流转已阅读处理的记录"
        /// <summary>
        /// 查询案件流转已阅读处理的记录
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultFlowDataTable QueryReadRecordByCaseNo(string caseNo);
        #endregion

        #region 工单发起，根据工单类型给对应的暂存表人员发送邮件
        /// <summary>
        /// 工单发起，根据工单类型给对应的暂存表人员发送邮件
        /// </summary>
        /// <param name="flowIDs">type_id=flowID1|flowID2,type_id=flowID1|flowID2</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt SendMailByDoingTable(string flowIDs);
        #endregion

        #region 定时任务-数字阀门推送
        /// <summary>
        /// 数字阀门推送
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt SendSYMailByDeviceTask();

        /// <summary>
        /// 压力调查
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt SendZRMailByDeviceTask();
        #endregion

        #region 买一通一气预警
        /// <summary>
        /// 买一通一气预警
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt MYTYQRealTimeAlarm();

        /// <summary>
        /// 发送买一通一气预警邮件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt SendMYTYQAlarmMail();
        #endregion

        #region 获取防抢组织架构
        /// <summary>
        /// Parameterless GET returning a DepartUserListResult, the same shape as
        /// GetConfigDepartUsers and GetTYDepartUsers.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        DepartUserListResult GetFMDepartUsers();
        #endregion

        #region 获取维护组织架构
        /// <summary>
        /// Same shape and return type as GetFMDepartUsers; only the server-side selection differs.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        DepartUserListResult GetTYDepartUsers();
        #endregion

        #region 温度相关接口
        /// <summary>
        /// Paged by a start and end record number as ints rather than by page size and index. A
        /// non-numeric bound fails binding.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultBigUser GetBigUserWithPage(string keyWord, int startRcd, int endRcd);
        /// <summary>
        /// Same keyword and record-range paging as GetBigUserWithPage, returning a
        /// ReasultIBMCustomerRealTimeData.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ReasultIBMCustomerRealTimeData PageQueryIBMCustomerRealTimeData(string keyWord, int startRcd, int endRcd);
        /// <summary>
        /// 根据多个站点ID获取调压箱数据
        /// </summary>
        /// <param name="siteids">站点ID用逗号隔开，最好两个及个数以下</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        List<IBMCustomerRealTimeData> QueryIBMCustomerRealTimeDataBySiteIDs(string siteids);
        #endregion

        #region 查询安平员位置
        /// <summary>
        /// 查询安平员位置
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultFlowData<SafePerson> GetSafePersonPosition();
        #endregion

        #region 邮件分组相关操作
        /// <summary>
        /// Parameterless GET returning the mail group data as a MailGroupResult.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        MailGroupResult GetMailGroupData();

        /// <summary>
        /// POST with content and type taken from the query string and the list of phone strings
        /// deserialized from the body. This lets the recipient list grow beyond what fits in a URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SendMailPost?content={content}&type={type}")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt SendMailPost(string content, string type, List<string> phones);

        /// <summary>
        /// GET variant of SendMailPost. phones travels as one query string, so the implementation
        /// must split it, and very long lists are limited by the URL length.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt SendMail(string content, string phones, string type);

        /// <summary>
        /// A GET that takes one userID and returns an Rnt status.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt deleteUser(string userID);

        /// <summary>
        /// Takes only a groupID and returns an Rnt status.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt clearGroupUser(string groupID);

        /// <summary>
        /// Takes only a groupID. It sits beside clearGroupUser, which acts on the same group ID.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt deleteGroup(string groupID);

        /// <summary>
        /// Returns an int instead of an Rnt, so the caller reads the outcome from that number.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        int addMailGroup(string groupName);

        /// <summary>
        /// Renames by ID: both the group ID and the new name come from the query.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt editMailGroup(string groupID, string groupName);

        /// <summary>
        /// POST with a raw Stream body and a JSON response. The body's format is defined only by
        /// how the implementation reads the stream, and the outcome is an int, like addMailGroup.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "addMailUser", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        int addMailUser(Stream stream);

        /// <summary>
        /// Reads a raw Stream body like addMailUser but returns an Rnt status instead of an int.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "editMailUser", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt editMailUser(Stream stream);
        #endregion


        #region 模板邮件
        /// <summary>
        /// Parameterless GET returning every gas template result.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        GasTemplateResult GetGasTemplate();

        /// <summary>
        /// Same return type as GetGasTemplate. It exists separately, so the server decides which
        /// templates count as in use.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        GasTemplateResult GetUsingGasTemplate();

        /// <summary>
        /// Takes the template ID as a string and returns an Rnt status.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt DeleteGasTemplate(string templateID);

        /// <summary>
        /// Raw Stream body with a JSON response, returning an int like addMailUser. The template
        /// fields are parsed from the stream by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "addGasMailTemplate", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        int addGasMailTemplate(Stream stream);

        /// <summary>
        /// Returns a System.ServiceModel.Channels.Message, so the implementation builds the whole
        /// response message itself rather than having a data contract serialized.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "editGasMailTemplate", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        System.ServiceModel.Channels.Message editGasMailTemplate(Stream stream);

        /// <summary>
        /// Parameterless and returns UserAdressListResult. Its output supplies the xq value taken
        /// by GetUserChListByXq.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        UserAdressListResult GetUserXqList();

        /// <summary>
        /// Second level of the address lookup: takes the xq value and returns entries whose ch
        /// value feeds GetUserDyListByCh.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        UserAdressListResult GetUserChListByXq(string xq);

        /// <summary>
        /// Third level: needs both xq and ch, so clients must have called the two previous lookups,
        /// or already know those values.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        UserAdressListResult GetUserDyListByCh(string xq, string ch);

        /// <summary>
        /// Raw Stream body with a JSON response. Template choice and recipients are parsed from the
        /// stream by the implementation, and only an Rnt status comes back.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SendGasMailByTemplate", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt SendGasMailByTemplate(Stream stream);

        /// <summary>
        /// PageSize, PageIndex and Status bind as ints and fail on non-numeric text. Mobile, the
        /// BDate/EDate range and type stay as strings for the implementation to parse.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultSendNoteDataTable GetSendMailDetailResult(
            int PageSize,
            int PageIndex,
            string Mobile,
            string BDate,
            string EDate,
            int Status,
            string type);

        /// <summary>
        /// Takes the same filters as GetSendMailDetailResult without the two paging values. The
        /// result wraps a single string instead of a table.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        ResultFlowData<string> ExportMailDetail(
            string Mobile,
            string BDate,
            string EDate,
            int Status,
            string type);

        /// <summary>
        /// Raw Stream body with a JSON response and an Rnt result; which sends to repeat is read
        /// from the stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ReSendMail", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt ReSendMail(Stream stream);

        /// <summary>
        /// A POST that returns UserAdressListResult like the GET address lookups. Its filter
        /// arrives as a Stream body, which the implementation parses itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUserShList", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        UserAdressListResult GetUserShList(Stream stream);

        /// <summary>
        /// Raw Stream body with a JSON response. Like SendGasMailByTemplate it returns only an Rnt
        /// status, with its content read from the stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SendGasNoticeMail", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Rnt SendGasNoticeMail(Stream stream);
        #endregion
        #region 防汛维修抗旱应急办

        /* 功能：
         *      获取材质信息和口径信息
         */
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        MaterialaAndCaliber GetFMCondition();

        /* 功能：
         *  实现设备保养日程功能，根据条件查询任务列表信息
         * 参数说明：
         *  userID：当前登录的用户ID
         *  pageSize：每页显示记录数
         *  pageIndex：当前页序号
         *  sortFields：排序字段
         *  direction：排序规则，asc，desc
         *  bizName，流程名称
         *  dateFrom：开始时间
         *  dateTo：结束时间
         *  station：调压箱ID
         *  material：管材
         *  caliber：口径
         *  area：责任区域
         *  planStatus：计划状态
         *  useStatus：维护状态，保养与抢修
         *  taskInfo：任务类型，常规任务/临时任务
         *  typeValve: 设备类型，调压箱/阀门
         *  filter：为filter传递进来的查询字符串
        */
        [OperationContract]
        [WebInvoke(
            Method = "GET",
            UriTemplate = "Maintenance/{userID}/ScheduleList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&material={material}&caliber={caliber}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&typeValve={typeValve}&filter={filter}")]
        [CityOperationInterceptor(InterceptionType.CaseOperator)]
        Results<ScheduleTask> GetEquipmentMaintenanceScheduleList
        (string userID,
        string pageSize,
        string pageIndex,
        string sortFields,
        string direction,
        string bizName,
        string dateFrom,
        string dateTo,
        string station,
        string material,
        string caliber,
        string area,
        string planStatus,
        string useStatus,
        string taskInfo,
        string typeValve,
        string filter);
        #endregion
    }
}
