using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;
using CityServer.IxreDex.Model;
namespace CityServer.IxreDex
{
    /// <summary>
    /// RestFul 服务
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-vendor.example/civ")]
    public interface IREST
    {

        /// <summary>
        /// 每隔15分钟向技术组的数据库同步项目信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncProjectInfo")]
        [CityOperationInterceptor(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SyncProjectInfo();

        /// <summary>
        /// 通过userID获取步骤中我申报的案件信息
        /// </summary>
        /// <param name="userID">操作人的ID</param>
        /// <param name="pageSize">每页显示条数（必须大于等于1）</param>
        /// <param name="pageIndex">当前页索引（必须大于等于1）</param>
        /// <param name="sortFields">排序字段（空格隔开，如果需要降序，需要在字段名称前加-号）</param>
        /// <param name="direction">案件来源【事件来源】（121 信息采集   112 巡查）</param>
        /// <param name="sysType">行业类别 （工程 环保 市政 交通 房屋 河道 旅游 教育 卫生 公安 安监 国土 农业 水利）</param>
        /// <param name="businessType">业务类型（拆除 新建 施工）</param>
        /// <param name="operType">案件操作类型（改变状态  修改信息）</param>
        /// <param name="eventState">事件状态（办理中 已办结  继续办理）</param>
        /// <param name="caseStatus">最新流程环节状态（立案 调查 结案 ）</param>
        /// <param name="flowName">流程名（不同类别的案件，流转的节点是不一样，需要进行区分，若需要获取所有案件 传"全部" 不可为 ""）</param>
        /// <param name="flowNodeName">流程节点名称（大前提是固定流程名，如果流程名传"全部" 流程节点也传"全部" ）</param>
        /// <param name="eventInfo">当前用户发生的相关事件基本信息（当前办理人 上一办理人）</param>
        /// <param name="dateFrom">上报起始时间</param>
        /// <param name="dateTo">上报结束日期</param>
        /// <param name="isReaded">是否已读（0未读  1已读  全部正确传"0" "1"）</param>
        /// <param name="isFav">是否收藏 （0无 1为收藏）</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseBox/{userID}/StardEventDoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&caseStatus={caseStatus}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string caseStatus, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav);

        /// <summary>
        /// 请求延期
        /// </summary>
        /// <param name="userId">操作人ID</param>
        /// <param name="pageIndex"> -1则为查询所有的指派人员</param>
        /// <param name="pageSize"></param>
        /// <param name="timeFrom"></param>
        /// <param name="timeTo"></param>
        /// <param name="state"></param>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetApplyOverTimeInfo?userId={userId}&pageIndex={pageIndex}&pageSize={pageSize}&timeFrom={timeFrom}&timeTo={timeTo}&state={state}&searchInfo={searchInfo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<YQModal> GetApplyOverTimeInfo(string userId, string pageIndex, string pageSize, string timeFrom, string timeTo, string state, string searchInfo);

        /// <summary>
        /// 获取审核人
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCheckMan?flowName={flowName}&Index={Index}&caseNo={caseNo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        List<UserInfoModal> GetCheckMan(string flowName, string Index, string caseNo);

        /// <summary>
        /// 请求延期
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="underTakeId"></param>
        /// <param name="applyId"></param>
        /// <param name="time"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ApplyOverTime?caseNo={caseNo}&flowName={flowName}&underTakeId={underTakeId}&applyId={applyId}&time={time}&reason={reason}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<string> ApplyOverTime(string caseNo, string flowName, string underTakeId, string applyId, string time, string reason);

        /// <summary>
        /// 审核延期
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="state"></param>
        /// <param name="checkIdea"></param>
        /// <param name="checkId"></param>
        /// <param name="underTakeId"></param>
        /// <param name="timeSet"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CheckApplyOverTime?ID={ID}&caseNo={caseNo}&flowName={flowName}&state={state}&checkIdea={checkIdea}&checkId={checkId}&underTakeId={underTakeId}&timeSet={timeSet}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        string CheckApplyOverTime(string ID, string caseNo, string flowName, string state, string checkIdea, string checkId, string underTakeId, string timeSet);


        /// <summary>
        /// 从钉钉同步考勤结果
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SysncDingDingKQData?startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        string SysncDingDingKQData(string startTime, string endTime);

        /// <summary>
        /// 考勤列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="state"></param>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AttendanceData?pageIndex={pageIndex}&pageSize={pageSize}&dateFrom={dateFrom}&dateTo={dateTo}&state={state}&searchInfo={searchInfo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<AttendanceModal> AttendanceData(string pageIndex, string pageSize, string dateFrom, string dateTo, string state, string searchInfo);

        /// <summary>
        /// 导出考勤列表
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="state"></param>
        /// <param name="searchInfo"></param>
        /// <param name="choseId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportAttendanceData?accountName={accountName}&dateFrom={dateFrom}&dateTo={dateTo}&state={state}&searchInfo={searchInfo}&choseId={choseId}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<AttendanceModal> ExportAttendanceData(string accountName, string dateFrom, string dateTo, string state, string searchInfo, string choseId);

        /// <summary>
        /// 导出考勤列表月表
        /// </summary>
        /// <param name="TimeFrom"></param>
        /// <param name="TimeTo"></param>
        /// <param name="accountName"></param>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportMonthAttendanceData?TimeFrom={TimeFrom}&TimeTo={TimeTo}&accountName={accountName}&searchInfo={searchInfo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<MonthAttendance> ExportMonthAttendanceData(string TimeFrom, string TimeTo, string accountName, string searchInfo);

        /// <summary>
        /// /获取项目
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectInfo?caseNo={caseNo}&flowName={flowName}&eventNo={eventNo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        ResModal GetProjectInfo(string caseNo, string flowName, string eventNo);

        #region  记录工地巡查工作量

        /// <summary>
        /// 获取工程项目类型
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectType")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<string> GetProjectType();

        /// <summary>
        /// 获取员工列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateField"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountPageList?dateFrom={dateFrom}&dateTo={dateTo}&dateField={dateField}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<AccountModel> GetAccountPageList(string dateFrom, string dateTo, string dateField,
     string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId);

        /// <summary>
        /// 获取员工列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAccountPageListPost")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<AccountModel> GetAccountPageListPost(Stream data);

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectInfoList?code={code}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        ProjectInfoModal GetProjectInfoList(string code);

        /// <summary>
        /// 传图片
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="name"></param>
        /// <param name="baseStr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UploadImg?caseNo={caseNo}&name={name}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        string UploadImg(string caseNo, string name, Base64 baseStr);

        /// <summary>
        /// 获取项目
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectLisForDD")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        ProjectInfoForDD GetProjectLisForDD();

        /// <summary>
        /// 人员工作量汇报报表
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PersonPatrolWorkReport?department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<PatrolFeedBackWorkloadModal> PersonPatrolWorkReport(string department, string dateFrom, string dateTo);

        /// <summary>
        /// 获取部门名
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGroupNameList")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<string> GetGroupNameList();

        /// <summary>
        /// 导出人员巡查工作量汇报
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportPersonnelPatrolWorkReport?department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        string ExportPersonnelPatrolWorkReport(string department, string dateFrom, string dateTo);
        #endregion

        #region 风险上报

        /// <summary>
        /// 上报风险
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="tableName"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "uploadDangerItem?eventId={eventId}&tableName={tableName}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.ResultWithoutData uploadDangerItem(string eventId, string tableName, List<DangerItem> list);

        /// <summary>
        /// 发现风险上传文件
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "updateRecordInfo?projectId={projectId}&itemIds={itemIds}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.ResultWithoutData updateRecordInfo(string projectId, string itemIds);

        #endregion

        #region 同步电焊机信息

        /// <summary>
        ///  同步热熔机信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SyncWeldingMchineForHot")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SyncWeldingMchineForHot(List<WeldingMchineModal> data);

        /// <summary>
        /// 同步电熔机信息（这个是全量同步，每十分钟一次）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SyncWeldingMchineForElectricity")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SyncWeldingMchineForElectricity(List<WeldingMchineModalForElectricity> data);

        #endregion

        #region 根据项目名称或项目编号获取项目统筹信息
        /// <summary>
        ///     根据项目名称或项目编号获取项目统筹信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
             UriTemplate = "GetProjectBaseInfoByNameOrCode?name={name}&code={code}&ID={ID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        Message GetProjectBaseInfoByNameOrCode(string name, string code, string ID);

        /// <summary>
        ///     判断项目是否检查过
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CheckProjectHasPatrolRecord?projectId={projectId}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<bool> CheckProjectHasPatrolRecord(int projectId);
        #endregion

        #region 劳务实名制管理
        
        #region 劳务人员管理
        /// <summary>
        /// 获取劳务人员地图
        /// </summary>
        /// <param name="searchInfo">根据信息获取</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LaborPersonData?choseId={choseId}&dateFrom={dateFrom}&dateTo={dateTo}&direction={direction}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&searchInfo={searchInfo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<LaborPersonList> LaborPersonData(string choseId,string dateFrom ,string dateTo,string direction, string pageSize,string pageIndex,string sortFields, string searchInfo);

        /// <summary>
        /// 发放工资
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LaborPersonRealwages?ID={ID}&name={name}&realwages={realwages}&username={username}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status LaborPersonRealwages(string ID, string name, string realwages, string username);

        #endregion

        #region 劳务合同管理
        /// <summary>
        /// 上传劳务合同
        /// </summary>
        /// <param name="type">扫描或电子，1为扫描，2为电子</param>
        /// <param name="jsonData">json结构体的劳务合同信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UploadLabourContract?type={type}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UploadLabourContract(string type, string jsonData);
        #endregion

        #region 工程实名制管理

        /// <summary>
        /// 获取工程实名制管理列表
        /// </summary>
        /// <param name="searchInfo">根据信息获取</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LaborEngineer?ID={ID}&dateFrom={dateFrom}&dateTo={dateTo}&searchInfo={searchInfo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<LaborEngineerList> LaborEngineer(string ID, string dateFrom, string dateTo, string searchInfo);
        #endregion


        #region 险种管理
        /// <summary>
        /// 上传险种扫描件
        /// </summary>
        /// <param name="type">工资单，人员意外险，农民工工伤保险  者分别传 1.2.3</param>
        /// <param name="jsonData">json结构体的险种信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UploadInsureContract?type={type}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UploadInsureContract(string type, string jsonData);
        #endregion

        #region 合同信息获取
        /// <summary>
        /// 获取合同信息的总列表
        /// </summary>
        /// <param name="type">1,2,3分别代表三种合同</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="uploadMan">上传人</param>
        /// <param name="info">人员姓名</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetContractInfoList?type={type}&dateFrom={dateFrom}&dateTo={dateTo}&uploadMan={uploadMan}&info={info}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<ContractModal> GetContractInfoList(string type, string dateFrom, string dateTo, string uploadMan, string info, int pageSize, int pageIndex, string sortFields);

        /// <summary>
        /// 获取上传人员列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetUploadManList")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<string> GetUploadManList();

        /// <summary>
        /// 根据合同信息ID删除电子合同，这个方法不对合同所属人进行验证，如果重视，需要在前台进行验证
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteContractHistroyInfo?ID={ID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status DeleteContractHistroyInfo(string ID);
        #endregion

        #region 项目花名册，每位人员的所属记录

        /// <summary>
        /// 项目花名册，每位人员的所属记录
        /// </summary>
        /// <param name="info">人员姓名或者身份证</param>
        /// <param name="laborState"></param>
        /// <param name="insureState"></param>
        /// <param name="companyState"></param>
        /// <param name="projectState"></param>
        /// <param name="teamState"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPersonProfileInfo?info={info}&laborState={laborState}&insureState={insureState}&companyState={companyState}&projectState={projectState}&teamState={teamState}&pageSize={pageSize}&pageIndex={pageIndex}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<ProfileInfo> GetPersonProfileInfo( string info, string laborState, string insureState, string companyState, string projectState, string teamState, int pageSize, int pageIndex);

        /// <summary>
        /// 获取某个人员的劳务合同信息
        /// </summary>
        /// <param name="userName">人员姓名</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页面，默认显示第一页</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLaborContract?userName={userName}&pageSize={pageSize}&pageIndex={pageIndex}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<PersonContract> GetLaborContract(string userName, int pageSize, int pageIndex);


        /// <summary>
        /// 获取某个人员的个人保险信息
        /// </summary>
        /// <param name="userName">人员姓名</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页面，默认显示第一页</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetInsureContract?userName={userName}&pageSize={pageSize}&pageIndex={pageIndex}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<PersonContract> GetInsureContract(string userName, int pageSize, int pageIndex);

        #endregion
        #region 看花名册的时候自动更新人员的状态 参数是将部门的人也全部置为离职

        /// <summary>
        ///   看花名册的时候自动更新人员的状态 参数是将部门的人也全部置为离职
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "LaborConst?isAll={isAll}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status LaborConst(bool isAll);


        #endregion

        #region 导出花名册
        /// <summary>
        /// 导出花名册
        /// </summary>
        /// <param name="info">模糊查询信息</param>
        /// <param name="dateFrom">起止时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="IDArrs">选择模式的时候为勾选项目的数组</param>
        /// <param name="sqlWhere">要根据权限进行过滤的，如：IDArr in (1,2,5)这样的sql条件</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportAccountList?accountName={accountName}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}&IDArrs={IDArrs}&sqlWhere={sqlWhere}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<String> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere);
        #endregion

        /// <summary>
        /// 更改签字进度————按项目
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateContractState")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UpdateContractState();

        /// <summary>
        /// 合同签字后，更新状态
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ChangeContractStateInKQ"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status ChangeContractStateInKQ();


        /// <summary>
        /// 获取PC端的本地化考勤数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SyncLocalizedAttendanceInfo")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SyncLocalizedAttendanceInfo(List<LocalizedAttendanceModal> data);
        #endregion

        #region 获取当前登录钉钉考勤记录
        /// <summary>
        ///    获取当前登录钉钉考勤记录
        /// </summary>
        /// <returns></returns> 
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAttendancePageList?dateFrom={dateFrom}&dateTo={dateTo}&dateField={dateField}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}&device={device}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<AccountModel> GetAttendancePageList(string dateFrom, string dateTo, string dateField,
           string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, string device);

        #endregion

        #region 视频中项目绑定
        /// <summary>
        /// 列出项目，模糊匹配输入框的内容
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectInfoListOfVideo?info={info}&pageSize={pageSize}&pageIndex={pageIndex}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<ProjectInfo> GetProjectInfoListOfVideo(string info, int pageSize, int pageIndex);

        /// <summary>
        /// 绑定点与项目
        /// </summary>
        /// <param name="cameras"></param>
        /// <param name="projectNo"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BindProjectOfCamera?cameras={cameras}&projectNo={projectNo}&point={point}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status BindProjectOfCamera(string cameras, string projectNo, string point);

        /// <summary>
        /// 解除点与项目的绑定
        /// </summary>
        /// <param name="cameras"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UnBindProjectOfCamera?cameras={cameras}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UnBindProjectOfCamera(string cameras);

        /// <summary>
        /// 返回视频界面的信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCameraBindInfo")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<CameraBindInfo> GetCameraBindInfo();
        #endregion

        #region 重置工程项目到图层
        /// <summary>
        /// 重置工程项目到图层，目前对接的是施工服务支队的POI
        /// </summary>
        /// <param name="role">1覆盖还是2不覆盖</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncProjectGeometry?role={role}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SyncProjectGeometry(int role);
        /// <summary>
        /// 把前置关联图层对应的geometry全置为null
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateProjectGeometryToNull")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UpdateProjectGeometryToNull();
        #endregion

        #region 招投标
        /// <summary>
        /// 更新文件内容
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "UpdateDesignfile?filename={filename}&eventCode={eventCode}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UpdateDesignfile(string filename, string eventCode);
        #endregion
        #region 统计
        /// <summary>
        /// 通过userID获取步骤中我审查的案件信息
        /// </summary>
        /// <param name="userID">操作人的ID</param>
        /// <param name="pageSize">每页显示条数（必须大于等于1）</param>
        /// <param name="pageIndex">当前页索引（必须大于等于1）</param>
        /// <param name="sortFields">排序字段（空格隔开，如果需要降序，需要在字段名称前加-号）</param>
        /// <param name="direction">案件来源【事件来源】（121 信息采集   112 巡查）</param>
        /// <param name="sysType">行业类别 （工程 环保 市政 交通 房屋 河道 旅游 教育 卫生 公安 安监 国土 农业 水利）</param>
        /// <param name="eventType">上报事件的类型（121 信息采集 112 巡查）</param>
        /// <param name="businessType">业务类型（拆除 新建 施工）</param>
        /// <param name="flowName">流程名（不同类别的案件，流转的节点是不一样，需要进行区分，若需要获取所有案件 传"全部" 不可为 ""）</param>
        /// <param name="flowNodeName">流程节点名称（大前提是固定流程名，如果流程名传"全部" 流程节点也传"全部" ））</param>
        /// <param name="eventState">事件状态（办理中 已办结  继续办理）</param>
        /// <param name="eventInfo">当前用户发生的相关事件基本信息（当前办理人 上一办理人）</param>
        /// <param name="dateFrom">上报起始时间</param>
        /// <param name="dateTo">上报结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseBox/{userID}/StardEventDoneBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&flowName={flowName}&flowNodeName={flowNodeName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<CaseItem> GetStardEventDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// 得到所有案件分页信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex">大于1（计算当前索引）</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns>所有案件总数及案件信息</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId);

        /// <summary>
        /// 保存招标人
        /// </summary>
        /// <param name="data">存项目名称等</param>
        /// <param name="tzID">主表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTenderDataInfo?tableName={tableName}&tzID={tzID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SaveTenderDataInfo(String tableName, string tzID, FlowNodeMetazb data);

        /// <summary>
        /// 获取项目信息
        /// </summary>
        /// <param name="id">项目主表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetBidProjectInfo?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<BidProject> GetBidProjectInfo(string id);

        /// <summary>
        /// 获取公司信息（招标或投标单位）
        /// </summary>
        /// <param name="id">项目主表ID</param>
        /// <param name="type">类型：1为招标；2为投标</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetBidCompany?id={id}&type={type}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<BidCompany> GetBidCompany(string id, string type);

        /// <summary>
        /// 获取投标单位列表
        /// </summary>
        /// <param name="id">项目主表ID</param>
        /// <param name="type">类型：1为投标；2为选择</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="comInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetBidCompanys?id={id}&type={type}&comInfo={comInfo}&pageSize={pageSize}&pageIndex={pageIndex}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<BidCompany> GetBidCompanys(string id, string type, string comInfo, string pageSize, string pageIndex);

        /// <summary>
        /// 添加投标单位
        /// </summary>
        /// <param name="tzID">主表id</param>
        /// <param name="type">单位类型：1为投标单位；2为选择（开标）单位</param>
        /// <param name="IDs">单位主键ID，多个用逗号分割（如：1,2,3,4）</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveBidderInfo?tzID={tzID}&type={type}&IDs={IDs}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SaveBidderInfo(string tzID, string type, string IDs);

        /// <summary>
        /// 获取开标单位列表
        /// </summary>
        /// <param name="id">主表ID</param>
        /// <param name="comInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetBidselectComInfo?id={id}&comInfo={comInfo}&pageSize={pageSize}&pageIndex={pageIndex}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<BidOpencompany> GetBidselectComInfo(string id, string comInfo, string pageSize, string pageIndex);
        
        /// <summary>
        /// 删除投标单位
        /// </summary>
        /// <param name="IDs">投标单位表主键（ID），多个逗号隔开（如：1,2,3,4）</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DelBidderInfo?IDs={IDs}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status DelBidderInfo(string IDs);

        /// <summary>
        /// 保存开标数据
        /// </summary>
        /// <param name="tzID">主表ID</param>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveOpenDataInfo?tzID={tzID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SaveOpenDataInfo(string tzID, FlowOpenData data);

        /// <summary>
        /// 获取打开文件内容
        /// </summary>
        /// <param name="id">文件主表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetBidFiles?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<BidFiles> GetBidFiles(string id);

        /// <summary>
        /// 获取组长
        /// </summary>
        /// <param name="id">项目主表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGroupName?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<GroupLeader> GetGroupName(string id);

        /// <summary>
        /// 获取合同单位信息
        /// </summary>
        /// <param name="id">项目主表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHTcomInfo?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<CreateFile> GetHTcomInfo(string id);

        /// <summary>
        /// 保存文件信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SavefileInfo?tzID={tzID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SavefileInfo(string tzID, FileData data);

        /// <summary>
        /// 更新最终项目文件信息
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="tzID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "UpdateZtbfile?filename={filename}&tzID={tzID}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UpdateZtbfile(string filename, string tzID);

        /// <summary>
        /// 获取项目信息和经纬度（中选）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectInfoAndPosition")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<ProjectInfoPositionModal> GetProjectInfoAndPosition();

        /// <summary>
        /// 保存项目信息并通知相关人员
        /// </summary>
        /// <param name="tzID">关联流程主表></param>
        /// <param name="gcID">工程主表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveProjectTender?tzID={tzID}&gcID={gcID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SaveProjectTender(string tzID, string gcID);
        
        /// <summary>
        /// 从其他平台同步相关表
        /// </summary>
        /// <param name="isAll">全量或者增量同步</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetbidProject?isAll={isAll}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status GetbidProject(bool isAll);

        /// <summary>
        /// 从数据库得到工程中标通知书需要的字段
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetTableFieldData?table={table}&field={field}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetTableFieldData(string table, string field);

        /// <summary>
        /// 工程数统计
        /// </summary>
        /// <param name="isAll"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateProjectNum?isAll={isAll}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UpdateProjectNum(bool isAll);
        
        /// <summary>
        /// 删除工程表信息
        /// </summary>
        /// <param name="gcID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DelgcTable?gcID={gcID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status DelgcTable(string gcID);
        
        /// <summary>
        /// 通过监控方ID获取中标通知书的详细数据
        /// </summary>
        /// <param name="tzID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Getmonitor?tzID={tzID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<MonitorList> Getmonitor(string tzID);

        /// <summary>
        /// 获取施工许可证办理单位名称和发证单位名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPBcomInfo?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<ReviewFile> GetPBcomInfo(string id);

        /// <summary>
        /// 保存施工记录字段
        /// </summary>
        /// <param name="tzID"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SavePBfileInfo?tzID={tzID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SavePBfileInfo(string tzID, FileData data);
        #endregion

        #region 应急物资管理
        #region 耗材使用
        /// <summary>
        /// 获取耗材情况
        /// </summary>
        /// <param name="projectNo">项目编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/GetProjectMaterialConsume?projectNo={projectNo}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<MaterialConsume> GetProjectMaterialConsume(string projectNo);

        /// <summary>
        /// 添加耗材信息
        /// </summary>
        /// <param name="materialConsume"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/AddProjectMaterialConsume")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<long> AddProjectMaterialConsume(MaterialConsume materialConsume);

        /// <summary>
        /// 编辑耗材信息
        /// </summary>
        /// <param name="materialConsume"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/EditProjectMaterialConsume")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status EditProjectMaterialConsume(MaterialConsume materialConsume); 

        /// <summary>
        /// 删除耗材信息
        /// </summary>
        /// <param name="recordId">记录主键Id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/DeleteProjectMaterialConsume?recordId={recordId}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status DeleteProjectMaterialConsume(long recordId);

        /// <summary>
        /// 获取月份耗材使用数据
        /// </summary>
        /// <param name="projectNo">项目编码</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/GetMonthConsumeData?projectNo={projectNo}&year={year}&month={month}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<MonthlyData> GetMonthlyConsumeData(string projectNo, int year, int month);

        /// <summary>
        /// 保存月度耗材使用数据
        /// </summary>
        /// <param name="monthlyMaterialConsumes"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/SaveMonthConsumeData")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SaveMonthConsumeData(List<MonthlyMaterialConsume> monthlyMaterialConsumes);
        #endregion

        /// <summary>
        /// 保存项目月份工程进度
        /// </summary>
        /// <param name="projectNo">项目编码</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="progress">进度</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Project/SaveProjectMonthProgress?projectNo={projectNo}&year={year}&month={month}&progress={progress}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SaveProjectMonthProgress(string projectNo, int year, int month, int progress);

        /// <summary>
        /// 获取月报囤积物质情况
        /// </summary>
        /// <param name="projectNo">项目编码</param>
        /// <param name="year">年份</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Project/GetProjectWorkloadForms?projectNo={projectNo}&year={year}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<string> GetProjectWorkloadForms(string projectNo, string year);
        #endregion

        #region 培训考试相关
        /// <summary>
        ///  添加人员权限信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",UriTemplate = "LaoWuOper/AddUserInfo")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status AddLaoWuUserInfo(List<LaoWuManInfoModal> data);


        /// <summary>
        ///  修改人员权限信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",UriTemplate = "LaoWuOper/EditUserInfo")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status EditLaoWuUserInfo(List<LaoWuManInfoModal> data);


        /// <summary>
        ///  删除人员权限信息
        /// </summary>
        /// <param name="userIds"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",UriTemplate = "LaoWuOper/DelUserInfo")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status DelLaoWuUserInfo( List<string> userIds);


        /// <summary>
        ///  获取人员权限信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",UriTemplate = "LaoWuOper/GetUserInfoList")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        List<LaoWuManInfoModal> GetLaoWuUserInfoList();


        /// <summary>
        ///  获取人员权限信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",UriTemplate = "SafetyEDUTOper/GetLaoWuUserInfoListOfSafety?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&info={info}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<LaoWuManInfoModal> GetLaoWuUserInfoListOfSafety( int pageSize, int pageIndex, string sortFields, string direction,string info);

        /// <summary>
        ///  教育信息参会人信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",UriTemplate = "SafetyEDUTOper/GetSafetyEDUTParticipantsList?ID={ID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<LaoWuManInfoModal> GetSafetyEDUTParticipantsList(string ID);

        #endregion

        #region 生命周期
        /// <summary>
        /// 获取流转记录
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Lifecycle/GetflowPath?projectNo={projectNo}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<flowModel> GetflowPath(string projectNo);

        /// <summary>
        /// 获取隐患整改
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Lifecycle/GetYhzgList?projectName={projectName}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<YhzgModel> GetYhzgList(string projectName);

        /// <summary>
        /// 获取相关巡检记录
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Lifecycle/GetInspectList?projectNo={projectNo}&department={department}&sortFields={sortFields}&direction={direction}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<XJModel> GetInspectList(string projectNo, string department, string sortFields, string direction);

        /// <summary>
        /// 获取项目名称
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Lifecycle/GetProjectName?projectNo={projectNo}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<NameModel> GetProjectName(string projectNo);

        #endregion  
        #region 同步巡查数据为创安培训 
        /// <summary>
        /// 获取工地HIS的巡查数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/SyncPatrolWorkReportHIS?startTime={startTime}&endTime={endTime}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SyncPatrolWorkReportHIS(string startTime, string endTime);
        #endregion 

        #region 创安培训
        /// <summary>
        /// 保存参会人员信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "SafetyEDUTOper/SaveParticipantsInfo?userID={userID}&ID={ID}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status SaveParticipantsInfo(string userID, string ID);

        /// <summary>
        /// 保存excel文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "SafetyEDUTOper/ImportRepoetManFile?filePath={filePath}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<string> ImportRepoetManFile(string filePath);

        /// <summary>
        /// 获取报名统计信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "SafetyEDUTOper/GetRepoetManInfo?ID={ID}&pageIndex={pageIndex}&pageSize={pageSize}&info={info}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<LaoWuManInfoModal>  GetRepoetManInfo(string ID,int pageIndex,int pageSize,string info);

        #endregion

        #region 统计接口
        /// <summary>
        /// 隐患整改信息
        /// </summary>     
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetYHzgRate?dateFrom={dateFrom}&dateTo={dateTo}"

            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<YHzgRate> GetYHzgRate(string dateFrom, string dateTo);

        /// <summary>
        /// 巡检信息
        /// </summary> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetSupervise?dateFrom={dateFrom}&dateTo={dateTo}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<Supervise> GetSupervise(string dateFrom, string dateTo);

        /// <summary>
        /// 考勤信息
        /// </summary> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetAttendance"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<Attendance> GetAttendance();

        /// <summary>
        /// 施工单位信息
        /// </summary> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetBuildUnit"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<Units> GetBuildUnit();

        /// <summary>
        /// 施工场地
        /// </summary> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetActiveList"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<Sites> GetActiveList();

        /// <summary>
        /// 上传工程量工作量
        /// </summary> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetWorkLoad"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<Works> GetWorkLoad();

        /// <summary>
        /// 今日工地考勤统计
        /// </summary> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetClockInToday?projectNum={projectNum}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<ClockIn> GetClockInToday(string projectNum);

        /// <summary>
        /// 今日巡检统计
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetPublicNotic"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<InfoNotic> GetPublicNotic();

        /// <summary>
        /// 今日巡检统计
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StatisticalOper/GetNoticlist?time={time}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<Noticlist> GetNoticlist(string time);

        #endregion

        #region 二期新增接口
        /// <summary>
        ///      获取项目安全卡个人信息    PC端新增
        /// </summary>
        /// <returns></returns> 
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SafetyEDUTOper/GetSafetyCardInfo?userID={userID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<SafetyCardModal> GetSafetyCardInfo(string userID);


        /// <summary>
        /// 上传工程联系单
        /// </summary>
        /// <param name="type">工程联系单，工程指令单，监理通知单  者分别传 :1.2.3</param>
        /// <param name="jsonData">json结构体的工程联系单，工程指令单，监理通知单信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UploadPaperContract?type={type}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Status UploadPaperContract(string type, string jsonData);

        /// <summary>
        /// 导出个人安全卡信息    
        /// </summary>
        /// <returns></returns> 
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SafetyEDUTOper/ExportSafetyCard?userID={userID}")]
        [CityOperationInterceptorAttribute(InterceptionType.IncludeBoth)]
        CityServer.Lawer.Results<string> ExportSafetyCard(string userID);
        #endregion
    }
}
