/*
 * Declares the HTTP surface of a WCF web service for project records. Each operation pairs an HTTP
 * verb and a URI template with a method signature. The web HTTP dispatcher binds path segments and
 * query-string variables to parameters by name, and reads any remaining complex parameter from the
 * request body. The routes cover paged list queries, single-record reads and writes by id or
 * project number, user-scoped steps under Project/Flow, geometry, monthly reports and attendance
 * records. Every operation also carries the interceptor attribute, set to BusinessOperation except
 * on three insert calls, which use Log.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Peldavia.RalteTecCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.Model;
using Peldavia.RalteTecCitySvr.Lawer.Util;

using Peldavia.RalteTecCitySvr.Net.BLL;
using Peldavia.RalteTecCitySvr.Lawer.Business.Enum;
using WorkFlowDLL;

namespace Peldavia.MapGISCitySvr.CityServer_Project
{
    /// <summary>
    /// The Namespace value becomes part of the contract's identity in messages and metadata, so
    /// clients generated from metadata expect it to stay unchanged. An interface method is exposed
    /// only if it carries OperationContract; WebInvoke alone does not expose it. The host builds
    /// one routing table from all verb and template pairs when it opens. If two operations share a
    /// verb and have equivalent templates, for example the same literals with only the variable
    /// names changed, the service fails to start rather than picking one of them.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IProjectREST
    {

        /// <summary>
        /// 预览编辑消息盒子的顺序
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/test")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        void test(List<HomePageItemConfig> info);

        /// <summary>
        /// Only userId comes from the path; the other seven values come from the query string and
        /// arrive as raw strings. The contract does no parsing, so converting pageSize and
        /// pageIndex to numbers, and defaulting them, happens in the implementing class. A query
        /// variable that the caller leaves out is bound as null rather than as an empty string. For
        /// example, GET Project/u1/projectBaseInfoList?pageSize=10&amp;pageIndex=1 yields "10" and
        /// "1", and null for projectName, projectNum, sortFields, direction and filterFlag.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/{userId}/projectBaseInfoList?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&filterFlag={filterFlag}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectResult getProjectBaseInfos(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction, string filterFlag);

        /// <summary>
        /// This route has the same query string as getProjectBaseInfos and differs only in the
        /// literal third segment, projectInfoList against projectBaseInfoList. It also returns
        /// ProjectInfoResult instead of QueryProjectResult. That literal is the only thing the
        /// dispatcher uses to tell these routes apart from projectBaseWithChangeInfoList. Giving
        /// two of them the same literal would make the templates equivalent under the same GET
        /// verb, and the host would reject the table at startup.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/{userId}/projectInfoList?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&filterFlag={filterFlag}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectInfoResult getProjectInfos(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction, string filterFlag);

        /// <summary>
        /// This deletion is mapped to GET, and every id travels in a single query value. The
        /// contract hands idArray over as one string after URL decoding, so the separator and the
        /// parsing into individual keys belong to the implementation. For example, idArray=12%2C15
        /// arrives as "12,15". The int result comes back to the caller unchanged; the contract does
        /// not define what the number counts.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/{userId}/deleteProject?idArray={idArray}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int DeleteProjectRecords(string userId, string idArray);




        /// <summary>
        /// This template has the same shape as projectBaseInfoList but has no filterFlag variable.
        /// Matching ignores query parameters that are not in the template, so a client that sends
        /// filterFlag here still reaches this method, and the value is simply not delivered. The
        /// result type is the same QueryProjectResult as getProjectBaseInfos, so clients can parse
        /// both routes with the same code.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/{userId}/gatheringFile?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectResult getGatherFileList(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);






        /// <summary>
        /// The body is deserialized straight into info. WebInvoke's default body style is Bare, so
        /// the JSON object sent must be the ProjectChangeInfo itself, not an object with an info
        /// property. The userId comes only from the path. This template text is reused by the GET
        /// query below. Operations may share a template when their verbs differ, and the request
        /// verb then picks the method. The interceptor here is Log rather than BusinessOperation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectChange/{userId}/change", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.Log)]
        int InsertProjectChangeInfo(string userId, ProjectChangeInfo info);

        /// <summary>
        /// This deletion is also reached by GET. The single change record is named by the id query
        /// variable, which arrives as a string. Because the route sits under the ProjectChange
        /// literal and has its own third-segment literal, it cannot collide with the change list or
        /// insert routes that share the ProjectChange/{userId} prefix.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectChange/{userId}/DeleteChangeInfo?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int DeleteChangeInfo(string userId, string id);

        /// <summary>
        /// This shares its template path with InsertProjectChangeInfo, so the verb alone selects
        /// between them: POST inserts and GET reads. Unlike the Project list queries, the only
        /// filter here is projectNum, with no projectName or filterFlag. A request that adds those
        /// extra parameters still matches, but their values are dropped before the call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectChange/{userId}/change?projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectResult GetProjectChangeInfo(string userId, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// This takes the same eight inputs as getProjectBaseInfos but returns
        /// QueryProjectWithChangeInfoResult. Callers therefore get a result shape that differs from
        /// the plain list even for identical filters. The userId path segment and the distinct
        /// third literal keep the route apart from the other Project/{userId} lists. Renaming any
        /// template variable here without renaming the matching parameter makes the host fail when
        /// it opens, because each variable must bind to a parameter of the same name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/{userId}/projectBaseWithChangeInfoList?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&filterFlag={filterFlag}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectWithChangeInfoResult GetProjectBaseWithChangeInfo(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction, string filterFlag);








        /// <summary>
        /// 获得项目基本信息（单条数据）
        /// </summary>
        /// <param name="id">单条数据的主键id值</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/{id}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectBaseInfo getProjectBaseInfo(string id);

        /// <summary>
        /// 修改项目基本信息(单条数据)
        /// </summary>
        /// <param name="id">单条数据的主键id值</param>
        /// <param name="info">需要修改的项目基本信息</param>
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "Project/{id}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int updateProjectBaseInfo(string id, ProjectBaseInfo info);

        /// <summary>
        /// 插入项目基本信息
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.Log)]
        int insertProjectBaseInfo(ProjectBaseInfo info);

        /// <summary>
        /// 删除项目基本信息（删除单个）
        /// </summary>
        /// <param name="id">主键id值</param>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Project/{id}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int DeleteProjectBaseInfo(string id);

        /// <summary>
        /// 获取项目流程工程状态数据表流程编号
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Flow/{userid}/CreateCase?caseName={caseName}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        string createProjectCase(string userid, string caseName);

        /// <summary>
        /// 创建项目流程
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/NewBox")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int createFlowProject(string userid, ProjectBaseInfo info);


        /// <summary>
        /// 分页获取流程项目数据列表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Flow/{userid}/NewBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectName={projectName}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectResult getFlowProjectWithPagging(string userid, string pageSize, string pageIndex, string sortFields, string direction, string projectName);


        /// <summary>
        /// 分页获取流程项目办理中的数据列表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Flow/{userid}/DoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectName={projectName}&projectNum={projectNum}&activeName={activeName}", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectResult getFlowProjectDoingBoxWithPagging(string userid, string pageSize, string pageIndex, string sortFields, string direction, string projectName, string projectNum, string activeName);

        /// <summary>
        /// 分页获取已办理完成的流程项目数据列表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Flow/{userid}/DoneBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectName={projectName}&projectNum={projectNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectResult getFlowDoneProjectWithPagging(string userid, string pageSize, string pageIndex, string sortFields, string direction, string projectName, string projectNum);

        /// <summary>
        /// 分页获取已办理完成的流程项目数据列表(实现时排除用户名)
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Flow/{userid}/DoneBoxNew?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectName={projectName}&projectNum={projectNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectResult getFlowDoneProjectWithPaggingNew(string userid, string pageSize, string pageIndex, string sortFields, string direction, string projectName, string projectNum);

        /// <summary>
        /// 获取所有流程项目办理中的设计图表单编辑者
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChartOwners")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<ConstructionUser> GetDesignChartOwners();

        /// <summary>
        /// 操作登记
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/Register")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int registerProject(string userid, ProjectBaseInfo info);

        /// <summary>
        /// 项目登记基本信息修改接口
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/EditProjectBaseInfo/{userid}/Register")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int editProjectBaseInfo(string userid, ProjectBaseInfo info);


        /// <summary>
        /// 根据项目编号获取项目登记信息
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Register/{projectNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectBaseInfo projectRegisterInfo(string projectNum);


        /// <summary>
        /// 根据caseNum删除一条工程数据
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/DeleteOneProject?caseNum={caseNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int DeleteOneProject(string caseNum);

        #region

        /// <summary>
        /// 规划批复件
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/Approval/ApprovalProject")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int approvalProject(string userid, ProjectEarlyInfo info);

        /// <summary>
        /// 规划批复件
        /// 更新
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/Approval/UpdateApprovalProject")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int updateApprovalProject(string userid, ProjectEarlyInfo info);


        /// <summary>
        /// 根据项目编号获取项目规划批复意见书数据
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Approval/{projectNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectEarlyInfo projectApprovalInfo(string projectNum);

        /// <summary>
        /// 根据项目编号获取工程前期信息
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Early/{projectNum}", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectEarlyInfo getProjectEarlyInfo(string projectNum);

        /// <summary>
        /// 方案踏勘
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/Early", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int earlyProject(string userid, ProjectEarlyInfo info);

        /// <summary>
        /// 技术会审技术澄清
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/TeachClarificate")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int teachClarificateProject(string userid, ProjectStartInfo info);

        /// <summary>
        /// 技术会审技术澄清根据项目编号获取数据
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/TeachClarificate/{projectNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectStartInfo getTeachClarificateProjectInfo(string projectNum);

        /// <summary>
        /// 项目施工
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/ProjectConstruct")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int projectConstruct(string userid, ProjectConsInfo info);

        /// <summary>
        /// 项目一次验收
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/FirstAccept")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int projectFirstAccept(string userid, ProjectFirstAcceptanceInfo info);

        /// <summary>
        /// 根据项目编号获取项目一次验收申请单
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/FirstAccept/{projectNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectFirstAcceptanceInfo getProjectFirstAcceptInfo(string projectNum);

        /// <summary>
        /// 规划核实一次验收
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/FirstAcceptReport")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int projectFirstAcceptReport(string userid, ProjectFirstAcceptanceReportInfo info);

        /// <summary>
        /// 根据项目编号获取项目一次验收申请单
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/FirstAcceptReport/{projectNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectFirstAcceptanceReportInfo getProjectFirstAcceptReportInfo(string projectNum);

        /// <summary>
        /// 规划核实最终验收
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/LastAccept")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int projectLastAccept(string userid, ProjectLastAcceptanceInfo info);

        /// <summary>
        /// 根据项目编号获取项目最终验收申请单
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/LastAccept/{projectNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ProjectLastAcceptanceInfo getProjectLastAcceptInfo(string projectNum);

        /// <summary>
        /// 建设完成
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/PlaceToFinish")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        string projectPlaceToFinish(string userid, ProjectBaseInfo info);

        /// <summary>
        /// 添加附件
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Flow/{userid}/Attachment")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int addAttachment(string userid, ProjectAttachment info);


        /// <summary>
        /// 获取项目流程办理过程
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Flow/{userid}/History?caseNum={caseNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<CaseHistoryInfo> getProjectFlowHistory(string userid, string caseNum);

        /// <summary>
        /// 获取工程流程办理信息
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Flow/{userid}/FlowInfo?caseNum={caseNum}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<CaseFlowInfo> getProjectFlowInfo(string userid, string caseNum);

        /// <summary>
        /// 插入项目图形信息
        /// 关键时间点（水平度盘、垂直度盘）
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Geometry/Insert")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int insertProjectGeometry(ProjectGeometry info);

        /// <summary>
        /// 添加项目图形信息
        /// 外业关键时间点（垂直度盘 水平度盘）
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Geometry/Update")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int updatetProjectGeometry(ProjectGeometry info);

        /// <summary>
        /// 获取关键点图形信息
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Geometry/GetProjectGeometry?ids={ids}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<ProjectGeometry> getProjectGeometry(string ids);

        /// <summary>
        /// 获取关键点图形信息扩展
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Geometry/GetProjectGeometryEx?ids={ids}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<ProjectGeometryEx> getProjectGeometryEx(string ids);

        

        /// <summary>
        /// 获取所有工程项目
        /// </summary>
        /// <param name="activename">流程状态</param>
        /// <param name="projectnum">工程编号</param>
        /// <param name="projectname">工程名称</param>
        /// <param name="year">申办日期年</param>
        /// <param name="month">申办日期月</param>
        /// <param name="date">申办日期日</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/GetAllProjects/?activename={activename}&projectnum={projectnum}&projectname={projectname}&year={year}&month={month}&date={date}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectsBox GetAllProjects(string activename, string projectnum, string projectname, string year, string month, string date, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 获取所有工程项目(新)
        /// </summary>
        /// <param name="activeName">流程状态</param>
        /// <param name="projectNum">工程编号</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="sponsorTime">申办时间</param>
        /// <param name="projectState">工程状态</param>
        /// <param name="projectType">工程类型</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/GetAllProjectsNew?activeName={activeName}&projectNum={projectNum}&projectName={projectName}&sponsorTime={sponsorTime}&projectState={projectState}&projectType={projectType}&isinbag={isinbag}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectsBox GetAllProjectsNew(string activeName, string projectNum, string projectName, string sponsorTime, string projectState, string projectType, string isinbag, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// Every input is a query value, and the route is one literal segment after Project. The
        /// date range arrives as two separate strings, fromDate and toDate, where GetAllProjectsNew
        /// takes a single sponsorTime, and no date format is enforced at this layer. Literal
        /// segments outrank variable ones in the routing table. A GET to
        /// Project/GetAllProjectInfoQuery therefore reaches this method and never
        /// getProjectBaseInfo's Project/{id}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/GetAllProjectInfoQuery?activeName={activeName}&projectNum={projectNum}&projectName={projectName}&projectState={projectState}&projectType={projectType}&fromDate={fromDate}&toDate={toDate}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QueryProjectsBox GetAllProjectInfoQuery(string activeName, string projectNum, string projectName, string projectState, string projectType, string fromDate, string toDate, string pageSize, string pageIndex, string sortFields, string direction);


        /// <summary>
        /// 获取业务办理情况按月统计表
        /// </summary>
        /// <param name="startdate">开始日期</param> 
        /// <param name="enddate">结束日期</param> 
        /// <param name="pageSize">记录条数</param> 
        /// <param name="pageIndex">当前页</param> 
        /// <param name="sortFields">排序字段</param> 
        /// <param name="direction">排序方式</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/SupervisorMonthReport?startdate={startdate}&enddate={enddate}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        QuerySupervisorMonthReports GetSupervisorMonthReports(string startdate, string enddate, string pageSize, string pageIndex, string sortFields, string direction);
        /// <summary>
        /// 插入业务办理情况按月统计表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/SupervisorMonthReport")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int InsertSupervisorMonthReportInfo(SupervisorMonthReportInfo info);

        /// <summary>
        /// 更新业务办理情况按月统计表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "Project/SupervisorMonthReport")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int UpdateSupervisorMonthReportInfo(SupervisorMonthReportInfo info);

        /// <summary>
        /// 删除业务办理情况按月统计表
        /// </summary>
        /// <param name="id">主键id值</param>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "Project/SupervisorMonthReport/{id}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        int DeleteSupervisorMonthReportInfo(string id);

        /// <summary>
        /// 获取日常办公日志（包含图片）
        /// </summary>
        /// <param name="userEA">申办人</param> 
        /// <param name="projectNum">工程编号</param> 
        /// <param name="projectName">工程名称</param> 
        /// <param name="startDate">申办日期开始时间</param> 
        /// <param name="endDate">申办日期结束时间</param> 
        /// <param name="pageSize">记录条数</param> 
        /// <param name="pageIndex">当前页</param> 
        /// <param name="sortFields">排序字段</param> 
        /// <param name="direction">排序方式</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/ElectronicAttendanceQuery?projectNum={projectNum}&projectName={projectName}&userEA={userEA}&startDate={startDate}&endDate={endDate}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        ElectronicAttendanceQeuryResult ElectronicAttendanceQuery(string projectNum, string projectName, string userEA, string startDate, string endDate, string pageSize, string pageIndex, string sortFields, string direction);



        /// <summary>
        /// This is the only operation in the contract whose query variable is typed int rather than
        /// string. The query-string converter parses it before the method runs, so a value such as
        /// id=abc fails in the dispatcher and does not reach the implementation. The return type is
        /// written with its full namespace, and it is the same type that InsertElectronicAttendance
        /// returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/ElectronicAttendanceDelete?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        RalveNia.DAL.Model.Rnt ElectronicAttendanceDelete(int id);

        /// <summary>
        /// This has no parameters and a single literal segment after Project. GET Project/{id}
        /// would also match one segment there, but the literal template takes precedence. The same
        /// holds for SupervisorMonthReport, ElectronicAttendanceQuery, DeleteOneProject and the
        /// other single-literal GET routes. As a result, a record whose id equals one of those
        /// literals cannot be read through getProjectBaseInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/GetUserListEA")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<string> GetUserListEA();



        /// <summary>
        /// 获取待办工程（供前端使用）
        /// </summary>
        /// <param name="type">角色命名规则：1、大区主任+管线测区主任合成总公司主管领导/工程股              2、大区服务专员_管辖区域           3、管线测区主任和大区主任合并为一个角色，命名为“管线测区主任_管辖区域”</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Mobile/{userid}/DoingBox?type={type}&projectName={projectName}&projectNum={projectNum}", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<ProjectConstructInfo> GetPatrolProjectDoingBox(string type, string userid, string projectName, string projectNum);


        /// <summary>
        /// 根据当前登录用户查询待办工程和考勤信息
        /// </summary>
        /// <param name="userid">当前登录用户</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Mobile/{userid}/DoingBoxAndEAInfo?type={type}", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<ProjectAndEAInfo> GetEAProjectDoingBox(string type,string userid);

        /// <summary>
        /// The parameters are listed as userid then type, while GetEAProjectDoingBox lists type
        /// then userid. This is harmless because template variables bind by name, not by position.
        /// The userid comes from the path and type from the query string, and an omitted type
        /// arrives as null. Renaming either parameter without changing its placeholder in the
        /// template makes service startup fail.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/Mobile/{userid}/GetMobileProjectGeometry?type={type}")]
        [CityOperationInterceptorAttribute(InterceptionType.BusinessOperation)]
        List<MobileProjectGeometry> GetMobileProjectGeometry(string userid, string type);


        /// <summary>
        /// 添加考勤信息
        /// </summary>
        /// <param name="info">考勤信息</param> 
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/Mobile/ElectronicAttendanceReport")]
        [CityOperationInterceptorAttribute(InterceptionType.Log)]
        RalveNia.DAL.Model.Rnt InsertElectronicAttendance(ElectronicAttendance info);
        #endregion

    }
}
