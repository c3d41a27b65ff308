/*
 * Declares the web-facing contract for a service covering household-meter and pipe projects,
 * workflow handover, deposits, water-meter installation, valves and statistics reports. Each
 * method is exposed as an HTTP endpoint. The attributes on a method set its HTTP verb and its URI
 * template. WCF uses these to route each request and fill the method's parameters from the path,
 * the query string or the request body. An implementing class provides the behaviour, while this
 * interface fixes only the routes and signatures. Results come back as `Results<T>`, `Status`,
 * `ResultWithoutData`, lists or plain strings.
 */
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel;
using PelraRel.Code.DAL;
using PelraRel.Code.Model;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;

namespace PelraRel
{
    /// <summary>
    /// The `Namespace` value sets the XML namespace of this contract and its messages in WCF
    /// metadata, so changing it changes the contract identity that generated clients are built
    /// against. Renaming a method or editing a `UriTemplate` below changes the public route, and
    /// existing callers would then fail to match it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.cityservice.example/civ")]
    public interface IProjectManageREST
    {
        /// <summary>
        /// The attribute pattern here repeats on every operation below. `OperationContract` exposes
        /// the method. `WebInvoke` sets the verb and the route, and each `{name}` in the template
        /// binds by name to the parameter of the same name. Parameter order therefore does not
        /// matter: `GetPipeMaintenanceListInfo` declares `direction` before `sortFields` while its
        /// template lists them the other way round, and both still bind correctly. Every template
        /// variable must match a parameter, or the service fails when it starts. Parameters typed
        /// `int`, such as `isBack`, `flag` or `oper`, are converted from the query text, so a
        /// non-numeric value fails before the method runs. For POST operations, the one parameter
        /// not named in the template is read from the body. An example is `data` in
        /// `CompletionFigureEidtDateInfo`, where `tableName` and `id` come from the query. This
        /// `test` endpoint takes no input and returns a plain string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string test();

        /// <summary>
        /// 获取节点移交人员
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo);

        /// <summary>
        /// 获取流程表中数据（通用接口） eventCode 等价 caseNo
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/GetFlowTableInfo?eventCode={eventCode}&caseNo={caseNo}&flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName);

        /// <summary>
        /// 获取流程表中数据（通用接口 - 工单汇总根据工程编号和流程表实体类型查询流程表数据 ） eventCode 等价 caseNo
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/CaseOverviewGetFlowTableInfo?eventCode={eventCode}&caseNo={caseNo}&flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<FlowTableInfo> CaseOverviewGetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName);

        /// <summary>
        /// 传递事件基本信息工作人员及时传递用户反馈信息，方便其他工作人员了解情况通过工作平台录入事件基本信息，录入的信息自动用短信发送到反馈人员手机，反馈人收到短信信息后及时反馈，并把补充信息返回至工作平台
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostEventData")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> PostEventData(EventInfoPostParam param);

        /// <summary>
        /// 户表移交 - 移交时业务表数据插入 - 发起工作流
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("户表立项工作流 - 移交")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseHandOver")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> CaseHandOver(FlowInfoPostParam caseInfo);

        /// <summary>
        /// 发起部分装表审核流程
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("发起部分装表审核流程")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LaunchPartAudit?caseNo={caseNo}&undertakeMen={undertakeMen}&ids={ids}&userId={userId}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status LaunchPartAudit(string caseNo, string undertakeMen, string ids, string userId, string opinion);

        /// <summary>
        /// 发起施工返工流程
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("发起施工返工流程")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LaunchBackWork?caseNo={caseNo}&undertakeMen={undertakeMen}&ids={ids}&userId={userId}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status LaunchBackWork(string caseNo, string undertakeMen, string ids, string userId, string opinion);

        /// <summary>
        /// 户表立项-查询数据
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("户表立项-发起未移交案件")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLaunchNoHandlerEvent?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&state={state}&eventInfo={eventInfo}&userName={userName}&caseNo={caseNo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectApprovalModel> GetLaunchNoHandlerEvent(string pageSize, string pageIndex,string sortFields, string direction, string state, string eventInfo, string userName, string caseNo, string dateFrom, string dateTo);


        /// <summary>
        /// 户表立项-数据删除
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("户表立项-删除未发起的工单")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteLaunchNoHandlerEvent")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> DeleteLaunchNoHandlerEvent(ProjectApprovalModel model);

        /// <summary>
        /// 户表立项-流程信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("户表立项-获取流程信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectApprovalInfo?bizName={bizName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectApprovalModel> GetProjectApprovalInfo(string bizName);

        /// <summary>
        /// 同步户表事件信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("同步到事件主表和其他表")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectManage/SyncEventInfo")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        ResultWithoutData SyncEventInfo(FlowInfoPostParam param);

        /// <summary>
        /// //工程信息列表查询
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程信息列表查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&state={state}&activeName={activeName}&caseNo={caseNo}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectInfoModel> GetProjectInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string state, string activeName, string caseNo, string projectInfo, string dateFrom, string dateTo);

        /// <summary>
        /// 工程信息 办理环节枚举
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程信息 办理环节枚举")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectActiveName")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetProjectActiveName();


        /// <summary>
        /// 竣工图附件列表查询
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("竣工图附件列表查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetMapHookWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<MapHookModel> GetMapHookWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo);

        /// <summary>
        /// //管道工程信息列表查询
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("管道工程信息列表查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetPipeProjectInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectSource={projectSource}&caseNo={caseNo}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PipeProjectInfoModel> GetPipeProjectInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectSource, string caseNo, string projectInfo, string dateFrom, string dateTo, string nodeName);


        /// <summary>
        /// //支出管理列表查询
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("支出管理列表查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetPojPaymentWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseno={caseno}&paymentType={paymentType}&getMoneyUnit={getMoneyUnit}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PaymentManage> GetPojPaymentWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseno, string paymentType, string getMoneyUnit);

        /// <summary>
        /// 支出类别
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("支出类别")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetPaymentTypes")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetPaymentTypes();

        /// <summary>
        /// 工程支出总金额
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程支出总金额")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectPaymentMoney?caseno={caseno}&paymentType={paymentType}&getMoneyUnit={getMoneyUnit}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<float> GetProjectPaymentMoney(string caseno, string paymentType, string getMoneyUnit);

        /// <summary>
        /// 某流程节点
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("流程节点")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectFlowNodes?flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetProjectFlowNodes(string flowName);

        /// <summary>
        /// 某流程节点对应的事件表名
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("流程节点对应的事件表名")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectMainTblByFlowInfo?flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetProjectMainTblByFlowInfo(string flowName, string nodeName);

        /// <summary>
        /// 根据工程编号、流程表实体名称、节点名称查询主表信息/非当前办理人也可查询
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectMainTblInfoByCaseNoAndFlowInfo?caseno={caseno}&flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PojModifyModel> GetProjectMainTblInfoByCaseNoAndFlowInfo(string caseno, string flowName, string nodeName);


        /// <summary>
        /// 管道工程-道路修复质保金到期管理
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("道路修复质保金到期管理")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetQualityGuaranteeDeposit?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&quickIndex={quickIndex}&dateFrom={dateFrom}&dateTo={dateTo}&confirmCondition={confirmCondition}&expireType={expireType}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<QualityGuaranteeDepositModel> GetQualityGuaranteeDepositWithPaging(string pageSize, string pageIndex, string sortFields, string direction,string quickIndex, string dateFrom, string dateTo, string confirmCondition, string expireType);

        /// <summary>
        /// 户表-施工质保金到期管理
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("施工质保金到期管理")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetSGQualityGuaranteeDepositWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&quickIndex={quickIndex}&dateFrom={dateFrom}&dateTo={dateTo}&confirmCondition={confirmCondition}&expireType={expireType}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<QualityGuaranteeDepositModel> GetSGQualityGuaranteeDepositWithPaging(string pageSize, string pageIndex, string sortFields, string direction,string quickIndex, string dateFrom, string dateTo, string confirmCondition, string expireType);


        /// <summary>
        /// 户表-农民工质返还
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("农民工质保金到期返还")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetRefundOfDeposit?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&quickIndex={quickIndex}&dateFrom={dateFrom}&dateTo={dateTo}&confirmCondition={confirmCondition}&expireType={expireType}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<QualityGuaranteeDepositModel> GetRefundOfDeposit(string pageSize, string pageIndex, string sortFields, string direction,string quickIndex, string dateFrom, string dateTo, string confirmCondition, string expireType);

        /// <summary>
        /// 质保金到期操作
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程质保金到期确认")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectManage/ConfirmInfo?type={type}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> ConfirmInfo(QualityGuaranteeDepositModel model, string type);

        /// <summary>
        /// 质保金到期操作
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工农民工质保金到期返还确认")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectManage/RefundOfDepositConfirmInfo")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> RefundOfDepositConfirmInfo(QualityGuaranteeDepositModel model);

        /// <summary>
        /// 质保金到期统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程质保金到期管理查询-不分页")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetQualityGuaranteeDepositNoPaging?time={time}&state={state}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<QualityGuaranteeDepositModel> GetQualityGuaranteeDepositNoPaging(string time, string state);

        /// <summary>
        /// 户表-竣工图工程信息列表查询
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("竣工图工程信息列表查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetCompletionFigureInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&state={state}&activeName={activeName}&bizType={bizType}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&userid={userid}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectInfoModel> GetCompletionFigureInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string state, string activeName, string bizType, string projectInfo, string dateFrom, string dateTo, string userid);

        /// <summary>
        /// 户表-竣工图挂接功能
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("竣工图挂接功能")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectManage/CompletionFigureEidtDate?tableName={tableName}&id={id}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> CompletionFigureEidtDateInfo(string tableName, string id, FlowNodeMeta data);

        /// <summary>
        /// 户表-工程立户信息错乱 
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程立户信息错乱")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetUserTableData?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<UserInfoModel> GetUserTableData(string caseNo);

        /// <summary>
        /// 户表-工程挂接历史
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程挂接历史")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetDepositTableData?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<HistoryProcedureModel> GetDepositTableData(string caseNo);


        /// <summary>
        /// 户表-工程注销历史
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程注销历史")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetCancelTableData?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<HistoryProcedureModel> GetCancelTableData(string caseNo);


        /// <summary>
        /// 户表-工程返工记录
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程返工记录")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetReworkTableData?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ReworkModel> GetReworkTableData(string caseNo);

        /// <summary>
        /// 户表-工程部分装表审核记录
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程部分装表审核记录")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetExamineTableData?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ReworkModel> GetExamineTableData(string caseNo);



        /// <summary>
        /// 户表-镇街下载竣工图
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/CompletionFigureInfoSync?caseno={caseno}&flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> CompletionFigureInfoSync(string caseno, string flowName, string nodeName);

        /// <summary>
        /// 管道工程-竣工图挂接功能
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("竣工图工程信息列表查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetCompletionFigureInfoOfGDWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&flowName={flowName}&state={state}&activeName={activeName}&bizType={bizType}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&userid={userid}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectInfoModel> GetCompletionFigureInfoOfGDWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string flowName, string state, string activeName, string bizType, string projectInfo, string dateFrom, string dateTo, string userid);

        /// <summary>
        /// 获取施工队
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("施工队获取")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetSGD?ID={ID}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string GetSGD(string ID);

        /// <summary>
        /// //获取工程的用户信息（分页模式）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("获取工程相关的用户")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetPrjUserInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&fileNo={fileNo}&isOnFlow={isOnFlow}&isSync={isSync}&caseno={caseno}&subcaseno={subcaseno}&userInfo={userInfo}&state={state}&checkMan={checkMan}&isBack={isBack}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<UserInfoModel> GetPrjUserInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string fileNo, string isOnFlow, string isSync, string caseno, string subcaseno, string userInfo, string state, string checkMan, int isBack);


        /// <summary>
        /// //获取老用户信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("获取老用户列表信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetOldUserInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userInfo={userInfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<UserInfoModel> GetOldUserInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userInfo);


        /// <summary>
        /// 户表-根据档案编号获取用户信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("根据档案编号获取用户信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetPrjUserInfoByFileCode?fileCode={fileCode}&caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> GetPrjUserInfoByFileCode(string fileCode, string caseNo);

        /// <summary>
        /// 户表-错乱用户需求，根据档案编号获取用户信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("错乱用户需求 根据档案编号获取用户信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetUserInfoByFileCode?fileCode={fileCode}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<UserInfoModel> GetUserInfoByFileCode(string fileCode);

        /// <summary>
        /// 导出用户信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("导出用户信息列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ExportUserInfo?id={id}&caseno={caseno}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> ExportUserInfo(string id, string caseno);

        /// <summary>
        /// 导出用户水表信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("导出用户水表信息列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ExportUserMeterInfo?caseno={caseno}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> ExportUserMeterInfo(string caseno);

        /// <summary>
        /// 打印用户水表信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("打印用户水表信息列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ExportUserMeterPrint?caseno={caseno}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<UserMeterInfoModel> ExportUserMeterPrint(string caseno);

        /// <summary>
        /// 导入用户信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("导入用户信息列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ImportUserInfo?caseno={caseno}&filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> ImportUserInfo(string caseno, string filePath);




        /// <summary>
        /// 户表-获取老用户信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("获取老用户信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetPrjOldUserInfo?fileCode={fileCode}&caseCode={caseCode}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<UserInfoModel> GetPrjOldUserInfo(string fileCode, string caseCode);

        /// <summary>
        /// 户表-可安装水表的工程
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("可安装水表的工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetInstallWaterMeterPojWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userName={userName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<WatermeterPoj> GetInstallWaterMeterPojWithPaging(string pageSize, string pageIndex, string sortFields, string direction,string userName);


        /// <summary>
        /// 可审核水表的工程
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("可审核水表的工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetCheckWaterMeterPojWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userName={userName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<CheckWatermeterPoj> GetCheckWaterMeterPojWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userName);

        /// <summary>
        /// 装表列表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("水表安装列表获取")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetInstallWaterMeterWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&isOnFlow={isOnFlow}&caseno={caseno}&subcaseno={subcaseno}&state={state}&installMan={installMan}&keyWord={keyWord}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<InstallWaterMeterModel> GetInstallWaterMeterWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string isOnFlow, string caseno, string subcaseno, string state, string installMan,string keyWord);

        /// <summary>
        /// 获取设计图管道信息维护列表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("水表安装 - 设计图管道信息维护列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetDesignPaperMaintainWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseno={caseno}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<DesignPaperMaintainModel> GetDesignPaperMaintainWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseno);

        /// <summary>
        /// 删除设计图管道信息维护
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("水表安装 - 设计图管道信息维护删除")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectManage/DeleteDesignPaperMaintain")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> DeleteDesignPaperMaintain(List<DesignPaperMaintainModel> model);

        /// <summary>
        /// 新增设计图管道信息维护
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("水表安装-设计图管道信息维护增加")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectManage/AddDesignPaperMaintain")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> AddDesignPaperMaintain(DesignPaperMaintainModel model);

        /// <summary>
        /// 导出设计图管道信息列表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("导出设计图管道信息列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ExportDesignPaperMaintainInfo?id={id}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> ExportDesignPaperMaintainInfo(string id);

        /// <summary>
        /// 水表用户装表人分派
        /// </summary>
        /// <returns></returns>

        [System.ComponentModel.Description("水表用户装表人分派")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/InstallWaterMeterDispatch?personName={personName}&idArray={idArray}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status InstallWaterMeterDispatch(string personName, string idArray);

        /// <summary>
        /// 立户审核任务分派
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("立户审核任务分派")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/waterMeterCheck?personName={personName}&idArray={idArray}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status waterMeterCheck(string personName, string idArray);


        /// <summary>
        /// 水表安装 - 导入设计图管道信息 （XLS格式）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("导入设计图管道信息列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ImportDesignPaperMaintainInfo?caseno={caseno}&filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> ImportDesignPaperMaintainInfo(string caseno, string filePath);


        /// <summary>
        /// 水表安装 - 导入水表安装信息 （XLS格式）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("导入安装水表信息列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ImportInstallWaterMeterInfo?caseno={caseno}&filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> ImportInstallWaterMeterInfo(string caseno, string filePath);

        /// <summary>
        /// 导出可安装水表的工程
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("导出安装水表信息列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ExportInstallWaterMeterInfo?id={id}&caseNo={caseNo}&isOnFlow={isOnFlow}&subcaseno={subcaseno}&state={state}&installMan={installMan}&keyWord={keyWord}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> ExportInstallWaterMeterInfo(string id, string caseNo, string isOnFlow, string subcaseno, string state, string installMan, string keyWord);


        /// <summary>
        /// 管道施工列表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("管道施工列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchGDConstructList?flowName={flowName}&keyWord={keyWord}&fbTable={fbTable}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<GDConstructEvent> FetchGDConstructList(string flowName, string keyWord,string fbTable);

        /// <summary>
        /// 户表施工列表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("户表报装施工列表(施工，进度，监管)")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchBHConstructList?flowName={flowName}&constructMan={constructMan}&bizName={bizName}&keyWord={keyWord}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ConstructEvent> FetchBHConstructList(string flowName, string constructMan, string bizName, string keyWord);




        /// <summary>
        /// 获取户表工程、管道工程的最新施工进度
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("获取户表工程、管道工程的最新施工进度")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectProgress?type={type}&caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetProjectProgress(string type, string caseNo);

        /// <summary>
        /// 获取户表工程、管道工程本节点施工过程信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("获取工程施工过程信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetPrjProcessWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}&type={type}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ConstructProcess> GetPrjProcessWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string type, string dateFrom, string dateTo);

        /// <summary>
        /// 获取户表工程、管道工程本节点施工监管信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("获取工程施工监管信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetPrjSupervisionWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}&type={type}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ConstructSupervision> GetPrjSupervisionWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string type, string dateFrom, string dateTo);


        /// <summary>
        /// 同步用户信息
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("同步用户信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UserMeterDataSync?caseNo={caseNo}&fileCode={fileCode}&userName={userName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status UserMeterDataSync(string caseNo, string fileCode, string userName);


        /// <summary>
        /// 户表-添加用户信息 - 水表抄量 - 图片路径 - 冲洗记录
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("添加用户信息")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveUserDataInfo?tableName={tableName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> SaveUserDataInfo(string tableName, FlowNodeMeta data);

        /// <summary>
        /// 修复同步用户表数据
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("修复同步用户信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UserMeterDataSyncRepair?caseNo={caseNo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status UserMeterDataSyncRepair(string caseNo, string dateFrom, string dateTo);

        /// <summary>
        /// 热线单子拉取
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("热线单子拉取")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotlineEventInfo")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status GetHotlineEventInfo();

        /// <summary>
        /// 装表通知档案编号维护
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("装表通知档案编号维护")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FilesNOCreate?table={table}&caseNo={caseNo}&sortKey={sortKey}&order={order}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<int> FilesNOCreate(string table,string caseNo,string sortKey,string order);
        

        /// <summary>
        /// 汇总查询户表（用户权限）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPagingForBH?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&isFav={isFav}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowNodeName={flowNodeName}&flowName={flowName}&fileCode={fileCode}&userName={userName}&telephone={telephone}&meterNo={meterNo}&isDone={isDone}&isComplete={isComplete}&isOverTime={isOverTime}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectItem> GetCaseOverviewBoxWithPagingForBH(string pageSize, string pageIndex, string sortFields, string direction, string userID, string isFav, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowNodeName, string flowName, string fileCode, string userName, string telephone, string meterNo, string isDone, string isComplete, string isOverTime);

        /// <summary>
        /// 汇总查询户表保证金（用户权限）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseDepositBoxWithPagingForBH?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&businessType={businessType}&station={station}&projectState={projectState}&depositMan={depositMan}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&fileCode={fileCode}&meterNo={meterNo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectItem> GetCaseDepositBoxWithPagingForBH(string pageSize, string pageIndex, string sortFields, string direction,string businessType,string station,string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo, string fileCode, string meterNo);


        /// <summary>
        /// 汇总查询户表漏报查表-责任单位是燃水公司的（用户权限）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxLHCLWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&isFav={isFav}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowNodeName={flowNodeName}&flowName={flowName}&fileCode={fileCode}&meterNo={meterNo}&isDone={isDone}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectItem> GetCaseOverviewBoxLHCLWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string isFav, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowNodeName, string flowName, string fileCode, string meterNo, string isDone);

        /// <summary>
        /// 上报查询户表（用户权限）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetPartCaseOverviewBoxWithPagingForBH?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&isFav={isFav}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowNodeName={flowNodeName}&flowName={flowName}&fileCode={fileCode}&meterNo={meterNo}&isDone={isDone}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectItem> GetPartCaseOverviewBoxWithPagingForBH(string pageSize, string pageIndex, string sortFields, string direction, string userID, string isFav, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowNodeName, string flowName, string fileCode, string meterNo, string isDone);

        /// <summary>
        /// 单位用户开工工程完成情况统计（职工统计统计分析）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("单位用户开工工程完成情况统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetStartWorkList?year={year}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<StartWorkModel> GetStartWorkList( string year, string dateFrom, string dateTo);

        /// <summary>
        /// 竣工验收量统计（安全环保统计分析）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("竣工验收量统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetFinishWorkList?year={year}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<FinishWorkModel> GetFinishWorkList(string year, string dateFrom, string dateTo);


        /// <summary>
        /// 勘察设计预结算查询统计（工程管理日常办公）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("勘察设计预结算查询统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetSurveyDesignList?date={date}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&isDesign={isDesign}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<SurveyDesignModel> GetSurveyDesignList(string date, string dateFrom, string dateTo, int flag,string isDesign);

        /// <summary>
        /// 部门处理工单查询统计（部门工作统计）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("部门处理工单查询统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetDepartDealCaseBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&timeType={timeType}&dateFrom={dateFrom}&dateTo={dateTo}&date={date}&flowName={flowName}&flowNodeName={flowNodeName}&flag={flag}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectItem> GetDepartDealCaseBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string timeType, string dateFrom, string dateTo, string date, string flowName, string flowNodeName, int flag);


        /// <summary>
        /// 装表人员工作量统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("装表人员工作量统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetInstallWaterMeterSPSS?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetInstallWaterMeterSPSS(string swTime, string dateFrom, string dateTo, string flag);

        /// <summary>
        /// 勘察设计量统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("勘察设计量统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetEngineeringDepSpss?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<EngineeringDepSpssModel> GetEngineeringDepSpss(string swTime, string dateFrom, string dateTo, string flag);

        /// <summary>
        /// 工程施工、监理上报量统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程施工、监理上报量统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectAccountSPSS?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&bizName={bizName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectAccountSPSSModel> GetProjectAccountSPSS(string swTime, string dateFrom, string dateTo, string flag, string bizName);


        /// <summary>
        /// 装表任务查询
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("装表任务查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetinstallWaterMeterTaskSpss?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetinstallWaterMeterTaskSpss(string swTime, string dateFrom, string dateTo, string flag);

        /// <summary>
        /// 装表完成量统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("装表任务查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetinstallWaterMeterCompleteSpss?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&timeType={timeType}&bizType={bizType}&workTeam={workTeam}&swMan={swMan}&userWaterType={userWaterType}&sortKey={sortKey}&order={order}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetinstallWaterMeterCompleteSpss(string swTime, string dateFrom, string dateTo, string flag, string timeType, string bizType, string workTeam, string swMan,string userWaterType,string sortKey,string order);


        /// <summary>
        /// 报装业务量分类统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("报装业务量分类统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProfessionReportInfo?year={year}&dateFrom={dateFrom}&dateTo={dateTo}&category={category}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProfessionReportModel> GetProfessionReportInfo(string year, string dateFrom, string dateTo, string category);


        /// <summary>
        /// 新装用户数口径分类统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("新装用户数口径分类统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetNewUserProfessionInfo?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&timeInfo={timeInfo}&corpInfo={corpInfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProfessionReportModel> GetNewUserProfessionInfo(string year, string month, string dateFrom, string dateTo, string timeInfo,string corpInfo);



        /// <summary>
        /// 现有用户口径分类统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("现有用户口径分类统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetUserMaterProfessionInfo?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProfessionReportModel> GetUserMaterProfessionInfo(string year, string month, string dateFrom, string dateTo, string eventInfo);

        /// <summary>
        /// 报装水表明细
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("报装水表明细")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetNewUserMaterList?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<NewUserMaterListModel> GetNewUserMaterList(string year, string month, string dateFrom, string dateTo);

        /// <summary>
        /// 统计分析/施工队装表数目统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("统计分析/施工队装表数目统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetInstallMaterNumberInfo?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<InstallMaterNumberModel> GetInstallMaterNumberInfo(string year, string month, string dateFrom, string dateTo);

        /// <summary>
        /// 外业上报分类统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("外业上报分类统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetConstractAndSuperReportInfo?year={year}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ConstractReportModel> GetConstractAndSuperReportInfo(string year,  string dateFrom, string dateTo);

        /// <summary>
        /// 工程工单查询统计（户表用户权限）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程工单查询统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectCaseListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&date={date}&flowName={flowName}&flag={flag}&timeType={timeType}&caseInfo={caseInfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectItem> GetProjectCaseListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string date, string flowName, int flag, string timeType,string caseInfo);

        /// <summary>
        /// 工程上报量and施工上报量统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工程上报量and施工上报量统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetProjectOrConstructWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&date={date}&flowName={flowName}&flag={flag}&reportType={reportType}&caseInfo={caseInfo}&bizState={bizState}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ProjectItem> GetProjectOrConstructWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string date, string flowName, int flag, string reportType,string caseInfo, string bizState);

        /// <summary>
        /// 关注
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("关注操作 oper-1；取消关注 oper-2")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FavoriteCase?userID={userID}&flowName={flowName}&caseNo={caseNo}&oper={oper}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status FavoriteCase(string userID, string flowName, string caseNo, int oper);

        /// <summary>
        /// 阀门统计关闭关闭次数
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddValveOrderInfo?eventid={eventid}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status AddValveOrderInfo(string eventid, List<ValveModel> items);

        /// <summary>
        /// 漏损修改阀门数量
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddOneValveInfo?eventCode={eventCode}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Status AddOneValveInfo(string eventCode, ValveModel item);


        /// <summary>
        /// 管道维修页面获取阀门信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetValveOrderInfo?eventCode={eventCode}&info={info}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ValveModel> GetValveOrderInfo(string eventCode, string info);


        /// <summary>
        /// 漏损页面阀门信息提示
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetValveNotifyInfo?eventCode={eventCode}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string GetValveNotifyInfo(string eventCode);


       
        #region 户表工单评价统计
        /// <summary>
        /// 管段维修处理工单详情统计(分页)
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("管段维修处理工单详情统计分页查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetPipeMaintenanceListInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&timeInfo={timeInfo}&flowName={flowName}&depart={depart}&person={person}&eventSource={eventSource}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PipeMaintenanceDetailInfo> GetPipeMaintenanceListInfo(string pageSize, string pageIndex, string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string flowName, string depart, string person, string eventSource);

        /// <summary>
        /// 管段维修处理工单详情统计(导出)
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("管段维修处理工单详情统计导出")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/PrintPipeMaintenanceListInfo?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&timeInfo={timeInfo}&flowName={flowName}&depart={depart}&person={person}&eventSource={eventSource}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PipeMaintenanceDetailInfo> PrintPipeMaintenanceListInfo(string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string flowName, string depart, string person, string eventSource);

        /// <summary>
        /// 管段维修处理工单材料统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("管段维修处理材料统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetPipeMaintenanceMaterialInfo?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&timeInfo={timeInfo}&flowName={flowName}&depart={depart}&person={person}&eventSource={eventSource}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PipeMaintenanceMaterialInfo> GetPipeMaintenanceMaterialInfo(string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string flowName, string depart, string person, string eventSource);

        /// <summary>
        /// 按表处理数已办件
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工单办理数统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetCaseDoneNumStatistic?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&timeType={timeType}&deptType={deptType}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<CaseDoneNumModel> GetCaseDoneNumStatistic(string swTime, string dateFrom, string dateTo, string flag, string timeType,string deptType);


        /// <summary>
        /// 根据case\reward\loss查询站点名
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("特定事件表处理部门")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetstationList")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetstationList();

        /// <summary>
        /// 工单费用统计(分页)
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工单费用统计分页查询")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetCaseCostListInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&timeInfo={timeInfo}&eventType={eventType}&eventState={eventState}&caseState={caseState}&station={station}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<CaseCostInfo> GetCaseCostListInfo(string pageSize, string pageIndex, string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string eventType, string eventState, string caseState, string station);


        /// <summary>
        /// 工单费用统计(打印)
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("工单费用统计打印")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/PrintCaseCostListInfo?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&timeInfo={timeInfo}&eventType={eventType}&eventState={eventState}&caseState={caseState}&station={station}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<CaseCostInfo> PrintCaseCostListInfo(string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string eventType, string eventState, string caseState, string station);


        /// <summary>
        /// 部门工单统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("部门工单统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetDepartCaseListInfo?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<DepartCaseStatisicInfo> GetDepartCaseListInfo(string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string eventType);


        /// <summary>
        /// 阀门开关数目统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("阀门开关数目统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetValveSwitchNumStatistic?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<ValveSwitchNumModel> GetValveSwitchNumStatistic(string swTime, string dateFrom, string dateTo, string flag);

        /// <summary>
        /// 管道维修方式数目统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("管道维修方式数目统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetPipeMaintenanceWayStatistic?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&timeType={timeType}&depart={depart}&caliber={caliber}&tubular={tubular}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<TypeNumModel> GetPipeMaintenanceWayStatistic(string swTime, string dateFrom, string dateTo, string flag, string timeType, string depart, string caliber, string tubular);

        /// <summary>
        /// 阀门漏水原因数目统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("阀门漏水原因数目统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetValveMaintenanceStatistic?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&timeType={timeType}&depart={depart}&caliber={caliber}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<TypeNumModel> GetValveMaintenanceStatistic(string swTime, string dateFrom, string dateTo, string flag, string timeType, string depart, string caliber);

        /// <summary>
        /// 水压处理次数数目统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("水压处理次数数目统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetWaterGageMaintenanceWayStatistic?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&timeType={timeType}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<TypeNumModel> GetWaterGageMaintenanceWayStatistic(string swTime, string dateFrom, string dateTo, string flag, string timeType, string depart);

        /// <summary>
        /// 设备巡查养护类型统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("设备巡查养护类型统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetDeviceMaintenanceTypeNum?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&userName={userName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<DeviceMaintenanceTypeModel> GetDeviceMaintenanceTypeNum(string swTime, string dateFrom, string dateTo, string flag, string userName);

        /// <summary>
        /// 设备养护详情统计
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("设备养护详情统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetDeviceMaintenanceDetail?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}&userName={userName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<DeviceMaintenanceDetailModel> GetDeviceMaintenanceDetail(string swTime, string dateFrom, string dateTo, string flag,string userName);

         /// <summary>
        /// 设备养护人员列表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("设备养护人员列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetMaintenancePersonList?swTime={swTime}&dateFrom={dateFrom}&dateTo={dateTo}&flag={flag}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetMaintenancePersonList(string swTime, string dateFrom, string dateTo, string flag);

        #endregion
        /// <summary>
        /// 管道工程施工上报量统计报表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("管道工程施工上报量统计报表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetPersonConstructReportAmountList?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PersonConstructReportInfo> GetPersonConstructReportAmountList(string year, string month,string dateFrom, string dateTo);

        /// <summary>
        /// 户表工程施工上报量统计报表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("户表工程施工上报量统计报表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetProjectConstructReportAmountList?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<HBConstructReportInfo> GetProjectConstructReportAmountList(string year, string month, string dateFrom, string dateTo);


        /// <summary>
        /// 挂接历史操作统计报表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("挂接历史操作统计报表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetHangupHistoryStatistic?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&huangUpinfo={huangUpinfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<HangupHistoryInfo> GetHangupHistoryStatistic(string year, string month, string dateFrom, string dateTo, string huangUpinfo);

        /// <summary>
        /// 挂接记录列表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("挂接记录列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetHangupHistoryDetailist?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&person={person}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&huangUpinfo={huangUpinfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<HangupHistoryDetailInfo> GetHangupHistoryDetailist(string pageSize, string pageIndex, string sortFields, string direction,string person, string year, string month, string dateFrom, string dateTo, string huangUpinfo);


        /// <summary>
        /// GIS更新工作量统计报表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("GIS更新工作量统计报表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetGisWorkloadStatistic?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<GisWorkloadStatisticInfo> GetGisWorkloadStatistic(string year, string month, string dateFrom, string dateTo);


        /// <summary>
        /// 启动事件办理中列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseBox/{userID}/StardEventDoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}&isOverTime={isOverTime}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]

        Results<CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav,string isOverTime);

        /// <summary>
        /// 辖区成功/失败
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GGHBEventReport")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string GGHBEventReport();

        #region 启动消息
        /// <summary>
        /// 保存回填信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MessageOper/BackFillInfo")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]

        Status BackFillInfo(PelraRel.Code.DAL.BackFillModal data);

        /// <summary>
        /// 测试环信发送消息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MessageOper/SendMessageTest?caseNo={caseNo}&eventCode={eventCode}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]

        string SendMessageTest(string caseNo, string eventCode);

        #endregion

        #region 启动统计报表

        /// <summary>
        /// 户表报装流程用户评价统计（户表用户权限：只查客服中心/镇街）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("户表报装流程用户评价统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetUserOptionReport?timeType={timeType}&projectType={projectType}&businessType={businessType}&dateTo={dateTo}&dateFrom={dateFrom}&swTime={swTime}&flag={flag}&queryInfo={queryInfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PelraRel.Code.Model.UserOptionReportModel> GetUserOptionReport(string timeType, string projectType, string businessType, string dateTo, string dateFrom, string swTime, string flag, string queryInfo);

        /// <summary>
        /// 获取维修系统事件表配置
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("获取维修系统事件表配置")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetRepairSystemProjectType")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetRepairSystemProjectType();

        /// <summary>
        /// 获取维修系统处理站点列表
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("获取维修系统处理站点列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetRepairSystemStationList")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string> GetRepairSystemStationList();


        /// <summary>
        /// 维修系统流程用户评价统计（户表用户权限：只查客服中心/镇街）
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("维修系统流程用户评价统计")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/GetRepairSystem?timeType={timeType}&projectType={projectType}&stationType={stationType}&dateTo={dateTo}&dateFrom={dateFrom}&swTime={swTime}&flag={flag}&queryInfo={queryInfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<PelraRel.Code.Model.UserOptionReportModel> GetRepairSystem(string timeType, string projectType, string stationType, string dateTo, string dateFrom, string swTime, string flag, string queryInfo);

        /// <summary>
        /// 修改超时消息内容
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MessageOper/UpdateOutTimeMessageInfo")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string UpdateOutTimeMessageInfo();


        /// <summary>
        /// 查询用户评价统计报表的工单详情[需要带上statisType和查询条件]
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Description("查询用户评价统计报表的工单详情")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectManage/ShowEventDetail?timeType={timeType}&tableName={tableName}&typeOne={typeOne}&typeTwo={typeTwo}&dateTo={dateTo}&dateFrom={dateFrom}&assessType={assessType}&queryInfo={queryInfo}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        Results<string[]> ShowEventDetail(string timeType, string tableName, string typeOne, string typeTwo, string dateTo, string dateFrom, string assessType, string queryInfo);

        #endregion

        #region 启动办理时长

        /// <summary>
        /// 获取流程节点
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "TimeOper/GetNodeNameByFlow?flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        List<string> GetNodeNameByFlow(string flowName);

        /// <summary>
        /// 获取所有配置列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "TimeOper/GetTimeSettingList?group={group}&type={type}&xz={xz}&node={node}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        List<TimeSettingModal> GetTimeSettingList(string group,string type, string xz, string node);

        /// <summary>
        /// 添加配置
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TimeOper/AddTimeSetting")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string AddTimeSetting(TimeSettingModal data);

        /// <summary>
        /// 编辑配置
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TimeOper/EditTimeSetting")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string EditTimeSetting(List<TimeSettingModal> data);

        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "TimeOper/DelTimeSetting?id={id}")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string DelTimeSetting(string id);


        #endregion

        #region QA_融合_测试用户表初始化

        /// <summary>
        /// QA_融合_测试用户表初始化
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateUserWaterTableData")]
        [CityOperationInterceptor(InterceptionType.AfterMethodExecution)]
        string UpdateUserWaterTableData();
        #endregion
    }
}
