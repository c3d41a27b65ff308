/*
 * Declares the REST service contract that other clients, including mobile ones, call for meter
 * records, payment records, project lists, statistics reports, workflow updates and file exchange.
 * Each operation's UriTemplate maps query-string keys and {userid}-style path segments onto method
 * parameters by name. Most parameters, even paging numbers, arrive as strings, so implementations
 * must parse them; a query key absent from the request binds as null. Bodies of POST operations
 * carry one typed object or a raw Stream. Only operations marked with the Authentication
 * interceptor attribute go through that interception, and operations without a ResponseFormat use
 * the endpoint's default format.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

using CityServer.Lawer;
//using CityServer.Maintenance.LORROVEX.BusinessLayer;
//using RalveNia.DAL.PRINOTO_Model.UploadFile;
using Newtonsoft.Json;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 供移动模块提供数据的服务
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 网格用户同步servie方法
        /// </summary>
        /// <returns>标准定义</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GLProject_SynUserInfo", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status GLProject_SynUserInfo();

        /// <summary>
        /// 用于测试restful服务的接口
        /// </summary>
        /// <returns></returns>
        [OperationContract()]
        [WebInvoke(UriTemplate = "CaseManage/test",
             Method = "GET",
             ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 返回在用水表信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUsedMeterInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}&nodeName={nodeName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UsedMeterModel> GetUsedMeterInfoList(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string nodeName);

        /// <summary>
        /// 获取在用水表的设计安装信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="name"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMeterBudgetInfo?caseNo={caseNo}&name={name}&nodeName={nodeName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UsedMeterModel> GetMeterBudgetInfo(string caseNo, string name, string nodeName);

        /// <summary>
        /// 修改施工单位的竣工支数与实际金额
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="caseNo"></param>
        /// <param name="count"></param>
        /// <param name="totalPrice"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateMeterInfo?ID={ID}&caseNo={caseNo}&count={count}&totalPrice={totalPrice}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UsedMeterModel> UpdateMeterInfo(string ID, string caseNo, string count, string totalPrice);

        /// <summary>
        /// 修改执行部门竣工支数
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="count"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "BackMeterInfo?ID={ID}&count={count}&name={name}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UsedMeterModel> BackMeterInfo(string ID, string count, string name);
        /// <summary>
        /// 获取缴费登记信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPayRecordInfoList?caseNo={caseNo}&nodeName={nodeName}&flowName={flowName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PayRecordInfo> GetPayRecordInfoList(string caseNo, string nodeName, string flowName);
        /// <summary>
        /// 插入缴费登记信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPayRecordInfo?nodeName={nodeName}&flowName={flowName}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status AddPayRecordInfo(PaymentDetail info,string nodeName,string flowName);
        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="exportFields"></param>
        /// <param name="tableName"></param>
        /// <param name="fileName"></param>
        /// <param name="caseNo"></param>
        /// <param name="sortFields"></param>
        /// <param name="sort"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportRecordsFromTable?exportFields={exportFields}&tableName={tableName}&fileName={fileName}&caseNo={caseNo}&sortFields={sortFields}&sort={sort}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportRecordsFromTable(string exportFields, string tableName, string fileName, string caseNo, string sortFields, string sort,string type);
        /// <summary>
        /// 导入excel数据到表格
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="tableName"></param>
        /// <param name="caseNo"></param>
        /// <param name="operUid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ImportRecordsToTable?filePath={filePath}&tableName={tableName}&caseNo={caseNo}&operUid={operUid}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ImportRecordsToTable(string filePath, string tableName, string caseNo, string operUid);
        /// <summary>
        /// 获取施工费用明细
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetProjectDetailBudgetInfoList?caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CustomerWatermeterDetailInfo> GetProjectDetailBudgetInfoList(string caseNo);
        /// <summary>
        /// 修改施工费用明细
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditProjectDetailBudgetInfoList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status EditProjectDetailBudgetInfoList(CustomerWatermeterDetailInfo info);
        /// <summary>
        /// 获取水表规格
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryMeterTypeList", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> QueryMeterTypeList();
        /// <summary>
        /// 向inUseMeterInfoTableName表插入数据，业务插入
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="count"></param>
        /// <param name="caseNo"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertMeterInfo?ID={ID}&count={count}&caseNo={caseNo}&name={name}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UsedMeterModel> InsertMeterInfo(string ID, string count, string caseNo, string name);
        /// <summary>
        /// 查询水表信息，只读不写
        /// </summary>
        /// <param name="time"></param>
        /// <param name="materialName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryMeterInfo?time={time}&materialName={materialName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UsedMeterModel> QueryMeterInfo(string time, string materialName);
        /// <summary>
        /// 导出用户图集信息
        /// </summary>
        /// <param name="showFields"></param>
        /// <param name="tableName"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRecordsFromTable?showFields={showFields}&tableName={tableName}&key={key}&value={value}&sortFields={sortFields}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetRecordsFromTable(string showFields, string tableName, string key, string value, string sortFields);
        /// <summary>
        /// 取得工程联装列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseNo"></param>
        /// <param name="isHook"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetWaterMeterHookInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}&isHook={isHook}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CustomerWatermeterDetailInfo> GetWaterMeterHookInfoList(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string isHook);
        /// <summary>
        /// 导出工程联装列表
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="isHook"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportWaterMeterHookInfoList?caseNo={caseNo}&isHook={isHook}",
             Method = "GET",
             ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportWaterMeterHookInfoList(string caseNo, string isHook);
        /// <summary>
        /// 联装上报界面
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseNo"></param>
        /// <param name="isHook"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPartialAcceptInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}&isHook={isHook}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CustomerWatermeterDetailInfo> GetPartialAcceptInfoList(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string isHook);
        /// <summary>
        /// 上显联装上报通过
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="userID"></param>
        /// <param name="undertakeman"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ReportPartialAcceptInfo?caseNo={caseNo}&userID={userID}&undertakeman={undertakeman}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status ReportPartialAcceptInfo( string caseNo, string userID, string undertakeman);
        /// <summary>
        ///获取施工员待上报的工程列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetWaterMeterHookProjectList?UserID={UserID}&sortFields={sortFields}&direction={direction}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<RalveNia.DAL.PRINOTO_Model.MobileDataModel.HookProjectItem> GetWaterMeterHookProjectList(string UserID, string sortFields, string direction);
        /// <summary>
        /// 获取所选工程的相关水表信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetHookUserList?caseNo={caseNo}&sortFields={sortFields}&direction={direction}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<RalveNia.DAL.PRINOTO_Model.MobileDataModel.HookUserItem> GetHookUserList( string caseNo, string sortFields, string direction);
        /// <summary>
        /// 上报联装工程的水表信息
        /// </summary>
        /// <param name="hookUserItem"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ReportHook" , Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status ReportHook(RalveNia.DAL.PRINOTO_Model.MobileDataModel.HookUserItem hookUserItem);
        /// <summary>
        /// 取得管道测量申请信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPipeMeasureApplyInfo?id={id}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PipeMeasureModel> GetPipeMeasureApplyInfo(string id);
       
        /// <summary>
        /// 传整数的方式批量推送消息
        /// </summary>
        /// <param name="system"></param>
        /// <param name="userName"></param>
        /// <param name="msgNum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData PushMsgNum(string system, string userName, int msgNum);
       
        /// <summary>
        /// 取得GLProject.DepositBox表中解析出来的经办人列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDepositManList", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetDepositManList();
        /// <summary>
        /// 获取GLProject.DepositBox表中的数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="businessType"></param>
        /// <param name="station"></param>
        /// <param name="projectState"></param>
        /// <param name="depositMan"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetCaseDepositBoxWithPagingForGL?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&businessType={businessType}&station={station}&projectState={projectState}&depositMan={depositMan}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}",
            Method = "GET",
           ResponseFormat = WebMessageFormat.Json)]
        Results<TelnoDex.ProjectItem> GetCaseDepositBoxWithPagingForGL(string pageSize, string pageIndex, string sortFields, string direction, string businessType, string station, string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo);
        /// <summary>
        /// 受理接口
        /// </summary>
        /// <param name="acceptProjectDetail"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "AcceptProjectInterface",
            ResponseFormat = WebMessageFormat.Json)]
        RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo AcceptProjectInterface(AcceptProjectDetail acceptProjectDetail);
        /// <summary>
        /// 缴费接口
        /// </summary>
        /// <param name="payCostInterfaceDetail"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "PayCostInterface",
            ResponseFormat = WebMessageFormat.Json)]
        RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo PayCostInterface(PayCostInterfaceDetail payCostInterfaceDetail);
        /// <summary>
        /// 允许建设接口
        /// </summary>
        /// <param name="allowBuildingDetail"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "AllowBuildingInterface",
            ResponseFormat = WebMessageFormat.Json)]
        RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo AllowBuildingInterface(AllowBuildingDetail allowBuildingDetail);

        /// <summary>
        /// 测试ftp文件访问
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "TestFtpFile",
            ResponseFormat = WebMessageFormat.Json)]
        void TestFtpFile();

        /// <summary>
        /// 获取用于打印的案件的设计查看信息
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <returns>
        /// Result.value 取值为：
        /// IsDVerify=0;DReportEdit=0;DSurveyFile=0;DCommitEdit=0;DCommitFile=0;
        /// IsAVerify=0;AReportEdit=0;ASurveyFile=0;ACommitEdit=0;ACommitFile=0;
        /// IsCVerify=0;CReportEdit=0;CSurveyFile=0;CCommitEdit=0;CCommitFile=0;
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "DesignConfirm?eventCode={eventCode}",
            ResponseFormat = WebMessageFormat.Json)]
        string DesignConfirm(string eventCode);



        // 暂时为移动程序提供的接口
        /// <summary>
        /// 把竣工信息里面的人员等工作流站位字段信息修改为竣工完成
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="applyNo"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract()]
        [WebInvoke(UriTemplate = "ConfirmInstalledInfo?caseNo={caseNo}&applyNo={applyNo}&userId={userId}",
             Method = "GET",
             ResponseFormat = WebMessageFormat.Json)]
        Results<string> ConfirmInstalledInfo(string caseNo, string applyNo, string userId);
        /// <summary>
        /// Binds only caseNo from the query string and returns a Results&lt;string&gt; as JSON. It
        /// takes neither the applyNo nor the userId that ConfirmInstalledInfo takes, so its
        /// implementation must work from the case number alone. It carries no Authentication
        /// interceptor attribute. A request to FixConfirmInstalledInfo without caseNo still reaches
        /// the method, with caseNo bound as null.
        /// </summary>
        [OperationContract()]
        [WebInvoke(UriTemplate = "FixConfirmInstalledInfo?caseNo={caseNo}",
             Method = "GET",
             ResponseFormat = WebMessageFormat.Json)]
        Results<string> FixConfirmInstalledInfo(string caseNo);
        /// <summary>
        /// 暂时用于更新工作流监控表格。
        /// 本接口主要用于记录工程的下发、挂起、退回、完成情况；
        /// 每次工程调用NoMove（下发）、SubFlow（挂起）、Commit（退回）、Start（完成）时执行本操作。
        /// 目前项目启动时会调用Commit，估需过滤掉CaseOperateTable中 FlowName、NodeName值都为空或null的情况
        /// </summary>
        /// <param name="FlowName">工作流名称</param>
        /// <param name="NodeName">工作流节点名称</param>
        /// <param name="userName">办理人（login name?）</param>
        /// <param name="userDept">办理人所在部门（ref. CaseDepartmentTable.Dept?）</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdCaseOperateTable?CaseNo={CaseNo}&FlowName={FlowName}&NodeName={NodeName}&userName={userName}&userDept={userDept}",
             Method = "GET",
            ResponseFormat = WebMessageFormat.Json)]
        Status UpdCaseOperateTable(string CaseNo, string FlowName, string NodeName, string userName, string userDept);
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="projectinfo">工程名称</param> 
        /// <param name="designer">设计单位</param>  
        /// <param name="natures">工程类型</param>
        /// <param name="branchCore">油库或管线分公司</param>   
        /// <param name="waterMeterInfo">水表信息</param>      
        /// <param name="constructionTeam">施工单位</param>       
        /// <param name="userInfo">经办人</param>            
        /// <param name="applydateFrom">申请起始</param>
        /// <param name="applydateTo">申请截止</param>
        /// <param name="enddateFrom">办结起始</param>
        /// <param name="enddateTo">办结截止</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetProjectQueryviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&projectinfo={projectinfo}&designer={designer}&natures={natures}&branchCore={branchCore}&waterMeterInfo={waterMeterInfo}&constructionTeam={constructionTeam}&userInfo={userInfo}&applydateFrom={applydateFrom}&applydateTo={applydateTo}&enddateFrom={enddateFrom}&enddateTo={enddateTo}")]

        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<CityServer.Maintenance.LORROVEX.Model.ProjectModel.ProjectModel> GetProjectQueryviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string projectinfo, string designer, string natures, string branchCore, string waterMeterInfo, string constructionTeam, string userInfo, string applydateFrom, string applydateTo, string enddateFrom, string enddateTo);
        /// <summary>
        /// Maps GET UpdateBook?caseNo=…&amp;flowName=… onto the two string parameters by name and
        /// returns a Status serialized as JSON. The operation changes data even though it is
        /// exposed through GET. It has no Authentication interceptor attribute, so callers reach it
        /// without that interception. If either query key is left out, its parameter binds as null.
        /// </summary>
        [OperationContract()]
        [WebInvoke(UriTemplate = "UpdateBook?caseNo={caseNo}&flowName={flowName}",
             Method = "GET",
             ResponseFormat = WebMessageFormat.Json)]
        Status UpdateBook(string caseNo, string flowName);
        /// <summary>
        /// 用于修改InUsedMeterTable里的已缴信条数，实际投资金额，计算方式为核定单中的 核定支数和收费单价
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract()]
        [WebInvoke(Method = "GET",
             UriTemplate = "UpdateTotalPayedInfo?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<int> UpdateTotalPayedInfo(string id);


        /// <summary>
        /// 获取热线反馈信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "HotLine/GetHFInfo",
            ResponseFormat = WebMessageFormat.Json)]
        string GetHFInfo();
        /// <summary>
        /// Sits under the same HotLine/ path prefix as GetHFInfo and, like it, takes no parameters
        /// and returns a plain string. With ResponseFormat set to Json, that string is sent as a
        /// quoted JSON string literal, not as raw text, so clients must decode it. A caller wanting
        /// structured data has to parse the string's contents a second time. No Authentication
        /// interceptor attribute is applied to this operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "HotLine/Report2HotLine",
            ResponseFormat = WebMessageFormat.Json)]
        string Report2HotLine();
        /// <summary>
        /// 材料预算表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="applyNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMaterialBudgetInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&applyNo={applyNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MaterialDetailInfo> GetMaterialBudgetInfoList(string pageSize, string pageIndex, string sortFields, string direction, string applyNo);
        /// <summary>
        /// 材料实际领用
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="applyNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMaterialUsedInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&applyNo={applyNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MaterialDetailInfo> GetMaterialUsedInfoList(string pageSize, string pageIndex, string sortFields, string direction, string applyNo);
        /// <summary>
        /// 把GLHB中工程经办人的同步到3HR1中，案件详情中会用到
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="operUid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncUser3H?caseNo={caseNo}&operUid={operUid}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData SyncUser3H(string caseNo, string operUid);
        /// <summary>
        /// 修复之前的坏案件
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "FixSyncUser3H?caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData FixSyncUser3H(string caseNo);
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom">开始日期,yyyy-MM-dd HH:mm:ss</param>
        /// <param name="dateTo">结束日期,yyyy-MM-dd HH:mm:ss</param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="subCenter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method="GET",
             UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&subCenter={subCenter}" 
            )]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]

        Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,string subCenter);
        /// <summary>
        /// 通知该案件下的所有水表能联表
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "AbleLinkMeter?caseNo={caseNo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Status AbleLinkMeter(string caseNo);

        /// <summary>
        /// 判断案件是否能联装水表
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "IsAdbleLinkWaterMeter?caseNo={caseNo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<string> IsAdbleLinkWaterMeter(string caseNo);

        /// <summary>
        /// 根据部门名称查询用户
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetDeptUser?CaseNo={CaseNo}&value={value}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<string> GetDeptUser(string CaseNo, string value);


        /// <summary>
        /// 根据工作流、用户所在站点查找满足条件的所有用户
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetFlowNodeUser?CaseNo={CaseNo}&node={node}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<string> GetFlowNodeUser(string CaseNo, string node);
        /// <summary>
        /// 缴费确认管理
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="subCenter">分公司</param>
        /// <param name="station">代理站</param>
        /// <param name="payIndex">缴费确认</param>
        /// <param name="payStatus">缴费状态</param>
        /// <param name="dateFrom">受托时间起</param>
        /// <param name="dateTo">受托时间至</param>
        /// <param name="dateFrom1">缴费时间起</param>
        /// <param name="dateTo1">缴费时间至</param>
        /// <param name="operMan">受托人</param>
        /// <param name="singerName">委托人</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPaymentDetailInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&subCenter={subCenter}&station={station}&acceptNo={acceptNo}&suggestType={suggestType}&payIndex={payIndex}&payStatus={payStatus}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom1={dateFrom1}&dateTo1={dateTo1}&operMan={operMan}&singerName={singerName}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PaymentDetailInfo> GetPaymentDetailInfoList(string pageSize, string pageIndex, string sortFields, string direction, string subCenter, string station, string acceptNo, string suggestType, string payIndex, string payStatus, string dateFrom, string dateTo, string dateFrom1, string dateTo1, string operMan, string singerName,string type);
        /// <summary>
        /// 实时查询工程,已开工
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "QueryHBProjectInfo?startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<CityServer.Maintenance.LORROVEX.Model.ProjectModel.HBProjectInfo> QueryHBProjectInfo(string startTime, string endTime);
        /// <summary>
        /// 统计报表 工程设备录入台账
        /// </summary>
        /// <param name="userid">用户名</param>
        /// <param name="area">地区</param>
        /// <param name="station">站点</param>
        /// <param name="ClStartDate">材料领用开始日期</param>
        /// <param name="ClEndDate">材料领用截至日期</param>
        /// <param name="acceptNo">受理编号</param>
        /// <param name="builder">施工队</param>
        /// <param name="ClName">材料名称</param>
        /// <param name="ClSpec">规格</param>
        /// <param name="pageIndex">pageindex</param>
        /// <param name="pageSize">page</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GCSBStatistic?area={area}&station={station}&ClStartDate={ClStartDate}&ClEndDate={ClEndDate}&acceptNo={acceptNo}&builder={builder}&ClName={ClName}&ClSpec={ClSpec}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.GCSBStatisticModel> GCSBStatistic(string userid, string area, string station, string ClStartDate, string ClEndDate, string acceptNo, string builder, string ClName, string ClSpec, int pageIndex, int pageSize, string sortFields, string direction);
        /// <summary>
        /// 空瓷井统计
        /// </summary>
        /// <param name="area">地区</param>
        /// <param name="station">站点</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "KCSJWorksStatistic?area={area}&station={station}&startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> KCSJWorksStatistic(string area, string station, string startDate, string endDate);
        /// <summary>
        /// 钢塑转换及开挖报量 统计
        /// </summary>
        /// <param name="userid">用户名</param>
        /// <param name="area">地区</param>
        /// <param name="station">站点</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/SGDWWorksStatistic?type={type}&area={area}&station={station}&startDate={startDate}&endDate={endDate}&builder={builder}",
            ResponseFormat = WebMessageFormat.Json)]
        MapGisCity_PRINOTO_Statistic.Code.Results<RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.TZJFStatisticModel> SGDWWorksStatistic(string userid, string type, string area, string station, string startDate, string endDate, string builder);
        /// <summary>
        /// 统计报表 工程设备录入台账
        /// </summary>
        /// <param name="userid">用户名</param>
        /// <param name="areaID">当前登录用户地区</param>
        /// <param name="stationID">当前登录用户站点</param>
        /// <param name="projectTypeID">工程类型</param>
        /// <param name="acceptNo">施工编号</param>
        /// <param name="settlementerID">验收人</param>
        /// <param name="builder">施工单位</param>
        /// <param name="SlstartDate">受理起始日期</param>
        /// <param name="SlendDate">受理截至日期</param>
        /// <param name="pageIndex">pageindex</param>
        /// <param name="pageSize">page</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistic/{userid}/GCSSSLStatistic?areaID={areaID}&stationID={stationID}&projectTypeID={projectTypeID}&acceptNo={acceptNo}&settlementerID={settlementerID}&builder={builder}&SlstartDate={SlstartDate}&SlendDate={SlendDate}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        MapGisCity_PRINOTO_Statistic.Code.Results<CityServer.Maintenance.LORROVEX.Model.SsslStaticModel.SSSLStatisticModel> GCSSSLStatistic(string userid, string areaID, string stationID, string projectTypeID, string acceptNo, string settlementerID, string builder, string SlstartDate, string SlendDate, int pageIndex, int pageSize, string sortFields, string direction);
        /// <summary>
        /// 验收人， 统计地区内、站内 验收工程信息
        /// </summary>
        /// <param name="userid">用户名</param>
        /// <param name="areaID">验收人所在的地区</param>
        /// <param name="stationID">验收人所在站点</param>
        /// <param name="JsStartDate">验收开始日期</param>
        /// <param name="JsEndDate">验收截至日期</param>
        /// <param name="projectTypeID">工程类型</param>
        /// <param name="acceptNo">施工编号</param>
        /// <param name="settlementerID">验收人ID</param>
        /// <param name="builder">施工单位</param>
        /// <param name="jsdCode">验收单编号</param>
        /// <param name="pageIndex">pageindex</param>
        /// <param name="pageSize">pagesize</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistic/{userid}/JSStatistic?areaID={areaID}&stationID={stationID}&JsStartDate={JsStartDate}&JsEndDate={JsEndDate}&projectTypeID={projectTypeID}&acceptNo={acceptNo}&settlementerID={settlementerID}&builder={builder}&jsdCode={jsdCode}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        MapGisCity_PRINOTO_Statistic.Code.Results<CityServer.Maintenance.LORROVEX.Model.JsstatisticModel.JSStatisticModel> JSStatistic(string userid, string areaID, string stationID, string JsStartDate, string JsEndDate, string projectTypeID, string acceptNo, string settlementerID, string builder, string jsdCode, int pageIndex, int pageSize, string sortFields, string direction);
        /// <summary>
        /// 用于实现消息发送，查询GLUserList.xml，查找队长（机械部员工）
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GetUsersByRole?userrole1={userrole1}&userrole2={userrole2}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        List<Model.Myuser.MyUserData> GetUsersByRole(string userid, string userrole1, string userrole2);
        /// <summary>
        /// 合同审核工作量统计
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="projectStation"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetContractToExamineWorkload?taskType={taskType}&projectStation={projectStation}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&caseInfo={caseInfo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<ContractModel> GetContractToExamineWorkload(string taskType, string projectStation, string pageSize, string pageIndex, string sortFields, string direction, string caseInfo);
        /// <summary>
        /// 导出合同审核工作量统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportContractToExamineWorkload?taskType={taskType}&projectStation={projectStation}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&caseInfo={caseInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<string> ExportContractToExamineWorkload(string taskType, string projectStation, string pageSize, string pageIndex, string sortFields, string direction, string caseInfo);

        /// <summary>
        /// 统计报表 工程预算信息表
        /// </summary>
        /// <param name="userid">用户名</param>
        /// <param name="areaID">当前登录用户地区</param>
        /// <param name="stationID">当前登录用户站点</param>
        /// <param name="builderID">施工单位</param>
        /// <param name="YsStartDate">验收开始日期</param>
        /// <param name="YsEndDate">验收截至日期</param>
        /// <param name="projectTypeID">工程类型</param>
        /// <param name="acceptNo">工程编号</param>
        /// <param name="designerID">设计人</param>
        /// <param name="pageIndex">pageindex</param>
        /// <param name="pageSize">page</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistic/{userid}/GCYSStatistic?areaID={areaID}&stationID={stationID}&builderID={builderID}&YsStartDate={YsStartDate}&YsEndDate={YsEndDate}&projectTypeID={projectTypeID}&acceptNo={acceptNo}&designerID={designerID}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        MapGisCity_PRINOTO_Statistic.Code.Results<RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.GCYSStatisticModel> GCYSStatistic(string userid, string areaID, string stationID, string builderID, string YsStartDate, string YsEndDate, string projectTypeID, string acceptNo, string designerID, int pageIndex, int pageSize, string sortFields, string direction);


        /// <summary>
        /// 图纸审批统计
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetCheckStatisticsInfo?dateFrom={dateFrom}&dateTo={dateTo}&form={form}&manufactor={manufactor}&examinePer={examinePer}&checkPer={checkPer}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&caseInfo={caseInfo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<CheckModel> GetCheckStatisticsInfo(string dateFrom, string dateTo, string form, string manufactor, string examinePer, string checkPer, string pageSize, string pageIndex, string sortFields, string direction, string caseInfo);

        /// <summary>
        /// 导出图纸审批统计表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExporCheckStatistics?dateFrom={dateFrom}&dateTo={dateTo}&form={form}&manufactor={manufactor}&examinePer={examinePer}&checkPer={checkPer}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&caseInfo={caseInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<string> ExporCheckStatistics(string dateFrom, string dateTo, string form, string manufactor, string examinePer, string checkPer, string pageSize, string pageIndex, string sortFields, string direction,string caseInfo);
        /// <summary>
        /// 统计报表 工程情况统计表
        /// </summary>
        /// <param name="userid">用户名</param>
        /// <param name="areaID">当前登录用户地区</param>
        /// <param name="stationID">当前登录用户站点</param>
        /// <param name="projectTypeID">工程类型</param>
        /// <param name="acceptNo">受理编号</param>
        /// <param name="projectStatus">当前状态</param>
        /// <param name="SlstartDate">受理开始日期</param>
        /// <param name="SlendDate">受理截至日期</param>
        /// <param name="pageIndex">pageindex</param>
        /// <param name="pageSize">page</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistic/{userid}/GCQFYHStatistic?areaID={areaID}&stationID={stationID}&projectTypeID={projectTypeID}&acceptNo={acceptNo}&projectStatus={projectStatus}&SlstartDate={SlstartDate}&SlendDate={SlendDate}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&workState={workState}&sendStartDate={sendStartDate}&sendEndDate={sendEndDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        MapGisCity_PRINOTO_Statistic.Code.Results<RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.GCQFYHStatisticModel> GCQFYHStatistic(string userid, string areaID, string stationID, string projectTypeID, string acceptNo, string projectStatus, string SlstartDate, string SlendDate, int pageIndex, int pageSize, string sortFields, string direction, string workState, string sendStartDate, string sendEndDate);



        /// <summary>
        /// 验收财务后端缴费时修改缴费状态
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "PaySumMoney")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Status PaySumMoney();
        /// <summary>
        /// 新事件箱信息查询，使用链接表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseBox/{userID}/StardEventDoingBox_GL?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&caseStatus={caseStatus}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<Model.ProjectModel.CaseItem_GL> GetStardEventDoingBox_GL(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string caseStatus, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav);

        /// <summary>
        ///工程即将超时的案件
        /// </summary>
        /// <param name="role">角色：管理员：Admin、综合部门人员：ZhBm、康庆安员：Hse</param>
        /// <param name="group">所属分公司</param>
        /// <param name="dateFrom">查询起始日期</param>
        /// <param name="dateTo">查询终止日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetOverTimeCaseData?role={role}&group={group}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<OverTimeCaseModel> GetOverTimeCaseData(string role, string group, string dateFrom, string dateTo);

        /// <summary>
        ///部门即将超时的案件
        /// </summary>
        /// <param name="group">登录用户所属分公司</param>
        /// <param name="dateFrom">查询起始日期</param>
        /// <param name="dateTo">查询终止日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetDeptOverTimeCaseData?group={group}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<DeptOverTimeCase> GetDeptOverTimeCaseData(string group, string dateFrom, string dateTo);


        /// <summary>
        /// 删除施工费用、材料等点位信息，先查到对应的记录，增加一个字段，通过设置这个字段实现逻辑删除
        /// </summary>
        /// <param name="tableName">表名，字符串url编码</param>
        /// <param name="id">表里的ID</param>
        /// <param name="userId">用户名</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LogicalDeleteTableData?tableName={tableName}&userId={userId}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Status LogicalDeleteTableData(string tableName, string id, string userId);
        /// <summary>
        ///3H报错信息查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GET3HErrorMessageList?pageIndex={pageIndex}&pageSize={pageSize}&dateFrom={dateFrom}&dateTo={dateTo}&fields={fields}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<ThreeHErrorModel> GET3HErrorMessageList(string pageIndex, string pageSize, string dateFrom, string dateTo, string fields);
        /// <summary>
        /// 沟通问题解决
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ChangeDealStatus?id={id}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Status ChangeDealStatus(int id);

        /// <summary>
        /// 表传递过来解析再查询
        /// </summary>
        /// <param name="subcenter">分公司</param>
        /// <param name="property">查询工程类型条件</param>
        /// <param name="dateFrom">查询起始日期</param>
        /// <param name="dateTo">查询终止日期</param>
        /// <param name="dateFromEnd">竣工查询起始日期</param>
        /// <param name="dateToEnd">竣工查询终止日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GETProcessDetail?subcenter={subcenter}&property={property}&dateFrom={dateFrom}&dateTo={dateTo}&dateFromEnd={dateFromEnd}&dateToEnd={dateToEnd}", Method = "GET")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<ProcessDetialData> GETProcessDetail(string subcenter, string property, string dateFrom, string dateTo, string dateFromEnd, string dateToEnd);
        /// <param name="request">请求数据流</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "NEW_GETProcessNumDetail", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowDataList> NEW_GETProcessNumDetail(System.IO.Stream request);

        #region 信息反馈
         /// <summary>
         /// 获取反馈表数据
         /// </summary>
         /// <param name="bizName">业务名称</param>
         /// <param name="caseNo">案件号</param>
         /// <param name="projectNo">工程编号</param>
         /// <param name="type">反馈类型</param>
         /// <param name="eventCode">事件号</param>
         /// <param name="orderField">排序字段</param>
         /// <param name="direction">排序方式</param>
         /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetFeedbackTableList?bizName={bizName}&caseNo={caseNo}&projectNo={projectNo}&type={type}&eventCode={eventCode}&orderField={orderField}&direction={direction}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<string> GetFeedbackTableList(string bizName,string caseNo, string projectNo, string type, string eventCode, string orderField, string direction);

        #endregion

        #region 改造工程变更
         /// <summary>
         /// 检查用户的编辑权限
         /// </summary>
         /// <param name="caseNo">案件编号</param>
         /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "DesignChange/AllowEditUserInfo?caseNo={caseNo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        bool AllowEditUserInfo(string caseNo);
        #endregion

        #region 获取每个人的任务量
        /// <summary>
        /// 施工任务
        /// </summary>
        /// <param name="sTimeSL">受理开始时间</param>
        /// <param name="eTimeSL">受理结束时间</param>
        /// <param name="sTimePG">派工开始时间</param>
        /// <param name="eTimePG">派工结束时间</param>
        /// <param name="state">状态</param>
        /// <param name="info">查询信息</param>
        /// <param name="onTime">是否按时完成</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetHBSGForm?sTimeSL={sTimeSL}&eTimeSL={eTimeSL}&sTimePG={sTimePG}&eTimePG={eTimePG}&state={state}&info={info}&onTime={onTime}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<CityServer.Maintenance.LORROVEX.Model.HBSGFormModal.HBSGFormModal> GetHBSGForm(string sTimeSL, string eTimeSL, string sTimePG, string eTimePG, string state, string info,string onTime);
        #endregion


        #region 验收合同发送

        /// <summary>
        /// 验收合同发送
        /// </summary>
        /// <param name="caseNo">案件号</param>
        /// <param name="type">0是发送合同文件;1是发送验收单</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "SendContractFile?caseNo={caseNo}&type={type}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        string SendContractFile(string caseNo, string type);
        /// <summary>
        /// 合同发送的回填
        /// </summary>
        /// <param name="request">文件流</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
                    UriTemplate = "BackFillForContract")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Status BackFillForContract(System.IO.Stream request);

        /// <summary>
        /// 竣工时同步数据
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ConfirmInstalledInfo2?caseNo={caseNo}&userId={userId}&userName={userName}",
             Method = "GET")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Status ConfirmInstalledInfo2(string caseNo,string userId, string userName);
        #endregion
        #region 获取每个班组的竣工信息 添加班组查询条件

        #region 修改GetCaseInfoOfTeam接口 添加班组查询 添加 department参数
        /// <summary>
        /// 获取每个班组的竣工信息
        /// </summary>
        /// <param name="dateFrom">竣工开始时间</param>
        /// <param name="dateTo">竣工结束时间</param>
        /// <param name="department">班组</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetCaseInfoOfTeam?dateFrom={dateFrom}&dateTo={dateTo}&department={department}&pageIndex={pageIndex}&pageSize={pageSize}&info={info}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<CityServer.Maintenance.LORROVEX.Model.ProjectModel.CaseInfoOfTeam> GetCaseInfoOfTeam(string dateFrom, string dateTo, string department, int pageIndex, int pageSize, string info);

        /// <summary>
        /// 导出每个班组的竣工信息
        /// </summary>
        /// <param name="dateFrom">竣工开始时间</param>
        /// <param name="dateTo">竣工结束时间</param>
        /// <param name="department">班组</param>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ExportCaseInfoOfTeam?dateFrom={dateFrom}&dateTo={dateTo}&department={department}&info={info}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Results<string> ExportCaseInfoOfTeam(string dateFrom, string dateTo, string department, string info);
        #endregion
        #endregion
    }
}
