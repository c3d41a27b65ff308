/*
 * Declares a WCF web-HTTP service contract that exposes project management, hotline follow-up,
 * statistics reports, water-plant patrol feedback and safety-event queries as REST endpoints. Each
 * operation pairs a UriTemplate with a method. The path picks the operation, and each {name} in
 * the query string binds by name to the matching parameter, so parameter order need not follow the
 * template. Every operation but ReportFollowInfo is a GET; that one is a POST and reads its model
 * from the request body. Results come back wrapped in Results<T> or Status, or as a few bare
 * strings or arrays, and every operation carries the same CityOperationInterceptor attribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Web;
using Peldavia.Application;
using System.Runtime.Serialization.Json;
using Robot;
using CityServer.Lawer;
// using Peldavia.Object;  (no part declares it; a namespace of that name would hide System.Object in Peldavia.* parts)
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Collections.Generic;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;

namespace LanreTra
{
    /// <summary>
    /// Marks the interface as the WCF contract; the implementing service class supplies every body.
    /// The Namespace argument qualifies only the contract metadata and message names, not the REST
    /// paths. No operation sets ResponseFormat or BodyStyle, so output format follows the
    /// endpoint's web HTTP behavior configuration and bodies use the default bare style.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IProjectManageREST
    {
        #region 测试
        /// <summary>
        /// Smallest operation in the contract: a GET on CaseManage/test with no parameters that
        /// returns a bare string. A call exercises host routing and the interceptor attribute with
        /// no query binding involved.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/test")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string test();
        #endregion

        #region 工程管理模块 ----工程批复单信息通知

        /// <summary>
        /// 查询工程的信息通知
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("工程批复单通知")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetReplyFormWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&projectType={projectType}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ReplyFormModel> GetReplyFormWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string projectType, string projectInfo, string dateFrom, string dateTo);

        #endregion
        #region 工程管理模块 ----工程计划列表查询

        /// <summary>
        /// 工程计划列表查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("工程计划列表查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectPlanWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectType={projectType}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectPlanModel> GetProjectPlanWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectType, string projectInfo, string dateFrom, string dateTo);

        #endregion

        #region 工程管理模块 ----工程基本信息列表查询

        /// <summary>
        /// 工程信息列表查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("工程信息列表查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userId={userId}&projectType={projectType}&isBig={isBig}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectInfoModel> GetProjectInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, string projectType, string isBig, string projectInfo, string dateFrom, string dateTo);

        #endregion

        #region 工程管理模块 ----工程基本信息列表查询 现场上报

        /// <summary>
        /// 工程基本信息列表查询 现场上报
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("工程信息列表查询 现场上报")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectInfoForLogWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userId={userId}&projectType={projectType}&isBig={isBig}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectInfoModel> GetProjectInfoForLogWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, string projectType, string isBig, string projectInfo, string dateFrom, string dateTo);

        #endregion

        #region 工程管理模块 ----工程进度款信息查询

        /// <summary>
        /// 工程进度款信息查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("工程进度款信息查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetPaymentInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}&payType={payType}&payInfo={payInfo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<PaymentModel> GetPaymentInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string payType, string payInfo);

        #endregion

        #region 工程管理模块 ----设备类型工程进度款信息查询

        /// <summary>
        /// 设备类型工程进度款信息查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("设备类型工程进度款信息查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetDevicePaymentInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<DevicePaymentModel> GetDevicePaymentInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo);

        #endregion

        #region 工程管理模块 ----设备类型工程进度款 项目进度

        /// <summary>
        /// 项目进度
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("设备类型工程进度款 项目进度")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetDevicePaymentProgress?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string GetDevicePaymentProgress(string caseNo);

        #endregion

        #region 工程管理模块 ----工程历史信息查询

        /// <summary>
        /// 工程历史信息查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("工程历史信息查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectHistoryInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectType={projectType}&projectInfo={projectInfo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectHistoryModel> GetProjectHistoryInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectType, string projectInfo);

        #endregion

        #region 工程管理模块 ----施工日志上报

        /// <summary>
        /// 施工日志上报信息查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("施工日志上报信息查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetReportLogInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ReportLogModel> GetReportLogInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string dateFrom, string dateTo);

        #endregion

        #region 工程管理模块 ----零星工程上报

        /// <summary>
        /// 零星工程信息查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("零星工程信息查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetOddProjectInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<OddProjectModel> GetOddProjectInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectInfo, string dateFrom, string dateTo);

        #endregion

        #region 工程管理模块 ----零星工程上传打点记录

        /// <summary>
        /// 零星工程GIS完成情况更新
        /// </summary>
        /// <param name="id">行政许可申办GUID，对应申办记录的RESOURCEID字段</param>
        [OperationContract]
        [System.ComponentModel.Description("零星工程GIS完成情况更新")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/UpdateGISState?id={id}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateGISState(string id);

        #endregion

        #region 工程管理模块 ----重大工程进度信息查询

        /// <summary>
        /// 重大工程进度信息查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("重大工程进度信息查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProgressInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProgressInfoModel> GetProgressInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string dateFrom, string dateTo);

        #endregion
        #region 工程管理模块 ----工程总览信息查询

        /// <summary>
        /// 获取工程总览信息列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("获取工程总览信息列表")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userId={userId}&projectType={projectType}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectOverviewModel> GetProjectOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, string projectType, string projectInfo, string dateFrom, string dateTo);

        #endregion

        #region 工程管理模块 ----工程完成进度
        /// <summary>
        /// The query key and the parameter are both spelled caseno here, while sibling operations
        /// use caseNo. Binding goes through the template variable, so renaming the parameter
        /// without the template (or the reverse) breaks the match. A request without the key still
        /// matches the template and the parameter arrives as null.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("根据工单编号获取工程完成进度")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProgressByCaseNO?caseno={caseno}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<String> GetProgressByCaseNO(String caseno);
        #endregion
        #region 承诺服务

        /// <summary>
        /// Paged hotline listing. The first four parameters are the paging and sorting quartet
        /// shared by the paged operations in this contract. All four are strings, so parsing,
        /// defaults and the accepted direction values rest with the implementation. eventInfo,
        /// userName and followState are further string filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "HotlineManage/GetOnlineTrackWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventInfo={eventInfo}&userName={userName}&followState={followState}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HotlineModel> GetOnlineTrackWithPaging(string pageSize,
            string pageIndex, string sortFields, string direction,string eventInfo,
            string userName, string followState);
        #endregion

        #region "上传过程跟踪信息"
        /// <summary>
        /// The only POST in the contract and the only operation whose input comes from the body
        /// rather than the query string. With the default bare body style, the whole request body
        /// deserializes into one InfoFollowModel. The path has no module prefix. The same model
        /// type is read back, filtered by eventCode, through GetInfoFollowWithPaging.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "ReportFollowInfo")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status  ReportFollowInfo(InfoFollowModel item);
        #endregion
        #region 承诺服务过程跟踪查询
        /// <summary>
        /// 查询承诺服务跟踪信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "HotlineManage/GetInfoFollowWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventCode={eventCode}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<InfoFollowModel> GetInfoFollowWithPaging(string pageSize,
            string pageIndex, string sortFields, string direction, string eventCode);
        #endregion

        #region "二次供水 - 三级台账数据"
        #region "检漏反馈完成情况"
        /// <summary>
        /// Not paged: returns every leak-task finish row for the date window and department in one
        /// response. timeFieldType is an extra string selector; the contract does not constrain its
        /// values, so the implementation alone decides which are accepted.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/GetLeakTaskFinishInfo?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}&timeFieldType={timeFieldType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<LeakTaskFinishModel> GetLeakTaskFinishInfo(string dateFrom, string dateTo, string depart,string timeFieldType);
        #endregion
        #region "巡查现场统计分析"
        /// <summary>
        /// Paged form of the patrol-scene statistics. ExportPatrolScene returns the same
        /// PatrolSceneModel type without the paging and sort arguments, so a change to that model's
        /// fields affects both this listing and the export.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/GetPatrolScene?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<PatrolSceneModel> GetPatrolScene(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo
            , string depart);


        #endregion
        #region "维修部门"

        /// <summary>
        /// 获取维修部门列表（查询接警生成的工单）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/QueryLeakTaskDepart")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> QueryLeakTaskDepart();

        #endregion

        #region "用水统计"

        /// <summary>
        /// 按月统计某年的数据
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/GetMonthlyCompletionRate?year={year}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<CompletionRateModel> GetMonthlyCompletionRate(string year);

        #endregion

        #region "按年月统计"

        /// <summary>
        /// 按年月统计数据/生成Excel
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/GetCompletionRate?year={year}&month={month}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<CompletionRateModel> GetCompletionRate(string year, string month);

        #endregion

        #region "按年月统计 生成Excel"

        /// <summary>
        /// 按年月统计数据 生成Excel
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/GetExcel?year={year}&month={month}&type={type}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> GetExcel(string year, string month,string type);

        #endregion

        #region "漏点自报率"

        /// <summary>
        /// Takes only a date window. Both ends are strings, so date parsing and the handling of an
        /// empty or absent bound happen in the implementation. RushRepairTimelyRate reuses
        /// LeakSelfReportRateModel, so a change to that model's fields affects two different rate
        /// reports.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/LeakSelfReportRate?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<LeakSelfReportRateModel> LeakSelfReportRate(string dateFrom, string dateTo);

        #endregion

        #region "爆管及时率"

        /// <summary>
        /// Has the same signature as LeakSelfReportRate: identical parameters and result type,
        /// differing only in path and in what the implementation computes. Both rate endpoints
        /// therefore share one response shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/RushRepairTimelyRate?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<LeakSelfReportRateModel> RushRepairTimelyRate(string dateFrom, string dateTo);

        #endregion

        #region "导出二级管理 - 巡查现场统计分析"

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="depart">部门</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticManage/ExportPatrolScene?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<PatrolSceneModel> ExportPatrolScene(string dateFrom, string dateTo, string depart);

        #endregion

        #region "工程管理模块 ----工程卡片列表"
        /// <summary>
        /// 工程信息列表查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("工程信息列表查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectForFlexWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}" +
        "&projectType={projectType}&dealStation={dealStation}&projectInfo={projectInfo}&isBigProject={isBigProject}" +
        "&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectInfoModel> GetProjectForFlexWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectType,
            string dealStation, string projectInfo,string isBigProject, string dateFrom, string dateTo);

        #endregion
        #region "工程管理模块 ----工程统计"
        /// <summary>
        /// 工程信息类型数量展示
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("工程信息类型数量展示")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectTypeNum?dealStation={dealStation}&projectType={projectType}&projectInfo={projectInfo}" +
        "&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectTypeNum> GetProjectTypeNum(string dealStation, string projectType, string projectInfo,
            string dateFrom, string dateTo);
        #endregion
        #region "工程管理模块 ----水厂三巡管理"
        /// <summary>
        /// 水厂三巡反馈结果展示
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("水厂三巡反馈结果展示")]
        [WebInvoke(Method = "GET",
        UriTemplate = "Feedback/GetFeedbackResultList?factoryName={factoryName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FeedbackModel> GetFeedbackResultList(string factoryName, string dateFrom,string dateTo);
        #endregion
        #region "水厂三巡 - 汇总所有"

        /// <summary>
        /// Parameterless: it takes no factory, date or paging filter, so the response covers
        /// whatever the implementation aggregates across all plants, returned in a single call.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("水厂三巡 - 汇总所有水厂三巡情况")]
        [WebInvoke(Method = "GET",
            UriTemplate = "Feedback/GetThreePatrolTotalList")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ThreePatrolTotal> GetThreePatrolTotalList();

        #endregion
        #region "水厂三巡 - 日夜班"
        /// <summary>
        /// 水厂三巡反馈结果查询 - 日夜班
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("水厂三巡反馈结果展示 - 日夜班")]
        [WebInvoke(Method = "GET",
        UriTemplate = "Feedback/GetFeedbackDayResultList?factoryName={factoryName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FeedbackDayModel> GetFeedbackDayResultList(string factoryName);
        #endregion
        #region "水厂三巡 - 厂级三巡 - 早晚巡"
        /// <summary>
        /// 水厂三巡反馈结果展示 - 厂级巡检 - 早晚巡
        /// </summary>
        /// <param name="factoryName"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("水厂三巡反馈结果展示 - 厂级巡检 早晚巡")]
        [WebInvoke(Method = "GET",
        UriTemplate = "Feedback/GetFeedbackFactoryDayResultList?factoryName={factoryName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FeedbackFactoryDayModel> GetFeedbackFactoryDayResultList(string factoryName,string dateFrom,string dateTo);

        #endregion
        #region "水厂三巡 - 按月查询"
        /// <summary>
        /// 水厂三巡反馈结果展示 - 按月展示
        /// </summary>
        /// <param name="factoryName"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("水厂三巡反馈结果展示 - 按月查询")]
        [WebInvoke(Method = "GET",
        UriTemplate = "Feedback/GetFeedbackMonthResultList?factoryName={factoryName}&year={year}&month={month}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FeedbackDayModel> GetFeedbackMonthResultList(string factoryName, string year,string month);
        #endregion

        #region "水厂三巡 - 按月巡查数据更新到缓存数据库"
        /// <summary>
        /// 水厂三巡 - 按月巡查更新到缓存数据表中
        /// </summary>
        /// <param name="factoryName"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("水厂三巡反馈结果展示 - 按月更新到缓存表")]
        [WebInvoke(Method = "GET",
        UriTemplate = "Feedback/UpdateFeedbackMonthCacheData?factoryName={factoryName}&year={year}&month={month}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status UpdateFeedbackMonthCacheData(string factoryName, string year, string month);

        #endregion
        #region "水厂三巡 - 按月查询 - 从缓存数据库中取"
        /// <summary>
        /// 水厂三巡反馈结果展示 - 按月查询 - 从缓存表中取
        /// </summary>
        /// <param name="factoryName"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ComponentModel.Description("水厂三巡反馈结果展示 - 按月查询 - 从缓存表取")]
        [WebInvoke(Method = "GET",
        UriTemplate = "Feedback/GetFeedbackMonthResultListNew?factoryName={factoryName}&year={year}&month={month}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FeedbackDayModel> GetFeedbackMonthResultListNew(string factoryName, string year, string month);

        #endregion
        #region "水厂三巡 - Mobile"
        /// <summary>
        /// Mobile variant of the patrol feedback listing. Unlike GetFeedbackResultList it is paged,
        /// and it filters by userId, isFeedback and bizName. isFeedback is a string, so the flag
        /// convention is set by the implementation, and an absent key arrives as null.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("水厂三巡反馈结果展示 - Mobile")]
        [WebInvoke(Method = "GET",
        UriTemplate = "Feedback/GetFeedbackResultListForMobile?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userId={userId}&isFeedback={isFeedback}&dateFrom={dateFrom}&dateTo={dateTo}&bizName={bizName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FeedbackMobileModel> GetFeedbackResultListForMobile(string pageSize, string pageIndex, string sortFields, string direction,
            string userId, string isFeedback, string dateFrom, string dateTo, string bizName);

        #endregion

        #region "一张图统计"
        #region "获取工程现场信息年份"
        /// <summary>
        /// First step of a drill-down for one work order. This call returns the years as strings,
        /// which can feed the year argument of GetProjectLogByYearList. That year and a month can
        /// then feed GetProjectLogByMonthList. All three operations key on the same caseNo.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取工程管理现场信息 年份")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectLogYearList?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<String> GetProjectLogYearList(string caseNo);
        #endregion
        #region 获取某个工程的详细办理过程

        /// <summary>
        /// Returns the handling steps of one caseNo as ProjectProcessModel rows. There is no
        /// paging, so the whole process list for the case comes back at once.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取某个工程的详细办理过程")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectProcessList?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectProcessModel> GetProjectProcessList(string caseNo);
        #endregion
        #region "按年统计现场维护日志"
        /// <summary>
        /// year stays a string here, while GetLeakEventMonthInfo takes an int. A malformed year
        /// therefore reaches the implementation instead of failing in WCF's query-string
        /// conversion.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取某个工程的年度现场日志")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectLogByYearList?caseNo={caseNo}&year={year}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectLogByYearModel> GetProjectLogByYearList(string caseNo, string year);
        #endregion
        #region "按月统计现场维护日志"
        /// <summary>
        /// Narrows the same caseNo log to one month. year and month are separate strings, so
        /// whether a zero-padded month such as 03 is treated like 3 is left to the implementation.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取某个工程的月度现场日志")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetProjectLogByMonthList?caseNo={caseNo}&year={year}&month={month}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectLogByMonthModel> GetProjectLogByMonthList(string caseNo, string year,string month);
        #endregion

        #endregion

        #region "安全生产管控第三期"
        #region "爆管事件列表"
        /// <summary>
        /// The UriTemplate is built from constant strings joined with +. The compiler folds them
        /// into one constant, as attribute arguments require, so each piece must keep its leading
        /// &amp; separator. pipeDN and dealStation share their names with the lists returned by
        /// GetTubeEventPipeDN and GetTubeEventDealStation.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取爆管事件列表信息")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetTubeEventForFlexWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}" +
        "&eventName={eventName}&pipeDN={pipeDN}&dealStation={dealStation}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<TubeEventModel> GetTubeEventForFlexWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventName,
            string pipeDN, string dealStation, string dateFrom, string dateTo);
        #endregion
        #region "安全隐患事件列表"
        /// <summary>
        /// Takes no paging or sort arguments, so the whole filtered set is returned in one
        /// response. level, depart and info are string filters, alongside the same dateFrom/dateTo
        /// window used throughout the contract.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取安全隐患事件列表信息")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetSafetyEventForFlex?level={level}&depart={depart}&dateFrom={dateFrom}&dateTo={dateTo}&info={info}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<SafetyEventModel> GetSafetyEventForFlex(string level, string depart, string dateFrom, string dateTo, string info);
        #endregion

        #region "爆管管理 - 查询口径列表"
        /// <summary>
        /// Parameterless lookup that returns pipe diameter values as strings, which are the kind of
        /// value the pipeDN filter of the tube event listing takes.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取爆管事件的口径大小枚举")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetTubeEventPipeDN")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<String> GetTubeEventPipeDN();
        #endregion
        #region "爆管管理 - 查询处理站点列表"
        /// <summary>
        /// Parameterless lookup that returns handling stations as strings, matching by name the
        /// dealStation filter of the tube event listing and of GetProjectTypeNum.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取爆管事件的处理站点枚举")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetTubeEventDealStation")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<String> GetTubeEventDealStation();
        #endregion

        #region "爆管事件统计分析"

        #region "按月统计"
        /// <summary>
        /// Monthly totals of tube events as TubeEventByMonth rows, filtered by eventName within the
        /// date window. GetHotlineEventStatByMonth mirrors this shape for hotline events, with
        /// eventType in place of eventName.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按月统计爆管事件总数曲线")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetTubeEventStatByMonth?eventName={eventName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<TubeEventByMonth> GetTubeEventStatByMonth(string eventName,  string dateFrom, string dateTo);
        #endregion
        #region "按月统计 - 承诺服务"
        /// <summary>
        /// Hotline counterpart of the monthly tube-event curve. It has its own result type,
        /// HotlineEventByMonth, so the two series can carry different fields.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按月统计承诺服务事件总数曲线")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetHotlineEventStatByMonth?eventType={eventType}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HotlineEventByMonth> GetHotlineEventStatByMonth(string eventType, string dateFrom, string dateTo);
        #endregion
        #region "按来源统计"
        /// <summary>
        /// Groups tube events by station over the date window. Unlike the monthly curve it takes no
        /// event-name filter, so every event in the window falls into some group.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按区域统计爆管事件总数")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetTubeEventStatByStation?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<TubeEventByStation> GetTubeEventStatByStation(string dateFrom, string dateTo);
        #endregion
        #region "按来源统计 - 承诺服务"
        /// <summary>
        /// Station grouping for hotline events, with the same date-window-only signature as the
        /// tube-event version but its own HotlineEventByStation result type.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按区域统计承诺服务事件总数")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetHotlineEventStatByStation?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HotlineEventByStation> GetHotlineEventStatByStation(string dateFrom, string dateTo);
        #endregion
        #region "按类型统计 - 承诺服务"
        /// <summary>
        /// Groups hotline events by type over the date window. Tube events have no type grouping
        /// here; they are grouped by pipe diameter through GetTubeEventStatByDN.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按类型统计承诺服务事件总数")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetHotlineEventStatByType?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HotlineEventByType> GetHotlineEventStatByType(string dateFrom, string dateTo);
        #endregion

        #region "按事件日期查询 - 统计散点"
        /// <summary>
        /// Paged list of hotline events in the window for a scatter view, returned as
        /// HotlineEventInfo rows. GetHotlineEventInfoList returns the separate
        /// HotlineEventDetailInfo type for chosen events, so a client can list first and fetch
        /// details second.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按日期查询事件散点分布")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetHotlineEventInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HotlineEventInfo> GetHotlineEventInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo);

        /// <summary>
        /// All ids travel in one query-string value. The separator, and how unknown or repeated ids
        /// are treated, belong to the implementation. Because this is a GET, a long id list is
        /// bounded by URL length limits.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("根据事件IDs获取承诺服务事件详细信息")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetHotlineEventInfoList?ids={ids}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HotlineEventDetailInfo> GetHotlineEventInfoList(string ids);

        #endregion

        #region "按口径统计"
        /// <summary>
        /// Groups events by pipe diameter over the date window, with the same two string bounds as
        /// the station and type groupings.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按口径统计事件总数")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetTubeEventStatByDN?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<TubeEventByDN> GetTubeEventStatByDN(string dateFrom, string dateTo);
        #endregion
        #endregion
        #region "工程事件 --- 资产报故"
        /// <summary>
        /// Same parameter set as GetWaterQualityEventList: the paging quartet, depart, eventState
        /// and a date window. Only the path and the result type differ, so changes to shared
        /// filtering are likely needed in both.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("查询资产报故信息")]
        [WebInvoke(Method = "GET",
         UriTemplate = "ProjectManage/GetDeviceFaultList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&eventState={eventState}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<DeviceFault> GetDeviceFaultList(string pageSize, string pageIndex, string sortFields, string direction,
            string depart, string eventState, string dateFrom, string dateTo);
        #endregion
        #region "工程事件 --- 水质"
        /// <summary>
        /// eventState is a string filter whose values the contract leaves open. An absent key binds
        /// as null rather than as an empty string, so the implementation must handle both.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("查询水质事件信息")]
        [WebInvoke(Method = "GET",
         UriTemplate = "ProjectManage/GetWaterQualityEventList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&eventState={eventState}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<WaterQuality> GetWaterQualityEventList(string pageSize, string pageIndex, string sortFields, string direction,
            string depart, string eventState, string dateFrom, string dateTo);
        #endregion

        #region "检漏、维修事件统计分析"

        #region "检漏事件统计分析"
        /// <summary>
        /// Area statistics for leak-detection events in a date window. It is paired with
        /// GetLeakEventMonthInfo, which breaks a single month down by day.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("检漏事件按区域统计分析")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetLeakEventStatisticInfo?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<LeakEventStatisticModel> GetLeakEventStatisticInfo(string dateFrom,string dateTo);

        /// <summary>
        /// year and month are ints, unlike the string year and month used elsewhere, so WCF
        /// converts the query values before the call. A value such as month=abc fails conversion
        /// and the method is never reached. A well-formed but out-of-range value such as month=13
        /// gets through, and handling it is up to the implementation.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按月统计每日检漏事件总数")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetLeakEventMonthInfo?year={year}&month={month}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<LeakEventMonthModel> GetLeakEventMonthInfo(int year, int month);
        #endregion
        #region "维修事件统计分析"
        /// <summary>
        /// Repair counterpart of the leak area statistics, grouped by area and type according to
        /// its description, over the same string date window.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按区域&类型统计维修事件服务")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetRepairEventStatisticInfo?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<RepairEventStatisticModel> GetRepairEventStatisticInfo(string dateFrom, string dateTo);

        /// <summary>
        /// Reuses LeakEventMonthModel for repair events, so one per-day month model serves both the
        /// leak and the repair series. The int year and month convert exactly as in
        /// GetLeakEventMonthInfo.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("按月统计每日维修事件总数")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetRepairEventMonthInfo?year={year}&month={month}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<LeakEventMonthModel> GetRepairEventMonthInfo(int year, int month);
        #endregion
        #endregion
        #region "隐患问题整改"
        /// <summary>
        /// The template lists from and to before state and type, while the method takes state and
        /// type first. WCF binds by variable name, so this order difference has no effect. A
        /// template variable that matches no parameter makes the service fail to start. from and to
        /// are separate from the dateFrom/dateTo window.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/HiddenDangersPZ?dateFrom={dateFrom}&dateTo={dateTo}&from={from}&to={to}&state={state}&type={type}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HiddenDangersPZModel> HiddenDangersPZ(string dateFrom, string dateTo, string state, string type, string from, string to, string depart);
        #endregion

        #region "隐患问题按属地分类统计表"
        /// <summary>
        /// Counts hidden-danger issues per locality for the date window, optionally narrowed by
        /// depart. It is not paged, so every group comes back in one response.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/HiddenDangerNumCount?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HiddenDangerNumCountModel> HiddenDangerNumCount(string dateFrom, string dateTo, string depart);
        #endregion

        #region "漏损控制群众报漏"
        /// <summary>
        /// The variable and parameter here are both written EventCode in PascalCase; binding
        /// depends on the template variable matching the parameter name. The result is a list of
        /// HelpDepartsResultModel for that one code.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticReport/HelpDepartsResult?EventCode={EventCode}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<HelpDepartsResultModel> HelpDepartsResult(string EventCode);
        #endregion
        #region "按天取泵口的压力以及流量"
        /// <summary>
        /// Returns a bare array of lists instead of a Results&lt;T&gt; wrapper, so there is no
        /// status envelope around the data. The number of slots in the outer array and what each
        /// slot holds are fixed by the implementation. date is a single string naming the day.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("获取每日的泵口压力及抄见")]
        [WebInvoke(Method = "GET",
        UriTemplate = "ProjectManage/GetPumpStressByDay?date={date}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<PumpStress>[] GetPumpStressByDay(string date);
        #endregion
        #region 获取不合格案件
        /// <summary>
        /// tableName, imgField and retField arrive as plain strings from the query string and go to
        /// the implementation unchanged. The result is a single string whose layout the
        /// implementation chooses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET"
            , UriTemplate = "CaseManage/QueryAllMissImgCases?tableName={tableName}&imgField={imgField}&retField={retField}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string QueryAllMissImgCases(string tableName, string imgField, string retField);
        #endregion
        #region 年报需求 一键闭卷
        /// <summary>
        /// A parameterless GET that returns Status. Its path sits at the root with no module
        /// prefix, like ReportFollowInfo's. A GET carries no body, so whatever scope the action
        /// covers is decided entirely inside the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET"
            , UriTemplate = "CloseWork_ZS")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status CloseWork_ZS();
        #endregion
        #endregion
        #endregion
    }
}
