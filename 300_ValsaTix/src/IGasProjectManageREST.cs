/*
 * Declares a WCF REST service contract for managing gas pipeline projects. It covers workflow
 * handover and rollback, attachments, dispatching, work reports, inspections, visas, design
 * changes, mapping tasks, gas receiving and sending, acceptance, messaging and dashboard counts.
 * The interface holds no state. Each operation is reached by the HTTP method and URI template on
 * its attributes, and the hosting endpoint passes the request to the implementing class. The using
 * aliases tie FlowNode and Status to one namespace each, so return types such as List<FlowNode>
 * and Status mean one type.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using FlowNode = MapgisCity_WorkFlow.Code.Entity.FlowNode;
using Status = CityServer.Lawer.Status;

#endregion

namespace ValsaTix
{
    /// <summary>
    /// The Namespace sets the XML namespace used for this contract's messages. Each UriTemplate is
    /// relative to the endpoint's base address. No attribute here sets RequestFormat,
    /// ResponseFormat or BodyStyle, so those come from the endpoint's web behavior, and the body
    /// style stays Bare. Under Bare, a POST may have only one parameter that its template does not
    /// bind. For example, ChangeDeptRoleUser takes userID from the path, which leaves ChangedUser
    /// as the single body object. OperationContract Name values such as CaseHandOver2 keep
    /// operation names unique. String query variables left out of a request arrive as null.
    /// </summary>
    [ServiceContract(Namespace = "http://services.example/civ")]
    public interface IGasProjectManageREST
    {
        #region 工作流相关操作

        /// <summary>
        ///     根据步骤ID返回步骤可选前进方向节点
        /// </summary>
        /// <param name="stepID"></param>
        /// <param name="nextBizActiveName">下一步骤业务模块名称（出去的方向）</param>
        /// <returns></returns>
        [OperationContract]
        [Description("工作流-获取移交节点")]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/GetNextActives?stepID={stepID}&nextBizActiveName={nextBizActiveName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<FlowNode> GetNextActives(long stepID, string nextBizActiveName);


        /// <summary>
        /// 立案步骤之后后续案件步骤的各种操作
        /// </summary>
        /// <param name="caseInfo"></param>
        [OperationContract(Name = "CaseHandOver")]
        [Description("工作流-移交")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string CaseHandOver(CaseInfo caseInfo);

        /// <summary>
        /// PDAShound推TASK时用的重载形式
        /// </summary>
        /// <param name="stream"></param>
        [OperationContract(Name = "CaseHandOver2")]
        [Description("工作流-移交")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver2")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string CaseHandOver2(Stream stream);


        /// <summary>
        /// 立案步骤之后后续案件步骤的各种操作
        /// </summary>
        /// <param name="caseInfo"></param>
        [OperationContract(Name = "CaseHandBack")]
        [Description("工作流-回退")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandBack")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string CaseHandBack(CaseInfo caseInfo);

        /// <summary>
        /// 立案步骤之后后续案件步骤的各种操作
        /// </summary>
        /// <param name="caseInfo"></param>
        [OperationContract(Name = "CaseFinish")]
        [Description("工作流-结案")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinish")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string CaseFinish(CaseInfo caseInfo);

        /// <summary>
        /// 立案步骤之后后续案件步骤的各种操作
        /// </summary>
        /// <param name="caseInfo"></param>
        [OperationContract(Name = "CaseDeposit")]
        [Description("工作流-挂起")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseDeposit")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string CaseDeposit(CaseInfo caseInfo);

        /// <summary>
        /// 立案步骤之后后续案件步骤的各种操作
        /// </summary>
        /// <param name="caseInfo"></param>
        [OperationContract(Name = "CaseCancel")]
        [Description("工作流-注销")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseCancel")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string CaseCancel(CaseInfo caseInfo);

        /// <summary>
        /// 立案步骤之后后续案件步骤的各种操作
        /// </summary>
        /// <param name="caseInfo"></param>
        [OperationContract(Name = "CaseUnDeposit")]
        [Description("工作流-取消挂起")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseUnDeposit")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string CaseUnDeposit(CaseInfo caseInfo);




        /// <summary>
        /// 先获取移交树
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工作流-移交树")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree")]
        [CityOperationInterceptor(InterceptionType.Both)]
        TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo);

        /// <summary>
        /// 获取指定案卷的流转过程
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工作流-案卷流转过程")]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/FetchCaseProcedure?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        ResultDataTable FetchCaseProcedure(string caseNo);

        /// <summary>
        /// 获取当前系统所有工作流
        /// </summary>
        /// <param name="systemName"></param>
        /// <returns></returns>
        [OperationContract(Name = "GetFlowsTreeInThisSystem")]
        [Description("工作流-系统流程树")]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/SystemFlows?systemName={systemName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        TreeNodeSerializable GetFlowsTreeInThisSystem(string systemName);

        /// <summary>
        /// 获取分派人员树
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract(Name = "GetDefaultPriveligeTree")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/PriveligeTree")]
        [CityOperationInterceptor(InterceptionType.Both)]
        TreeNodeSerializable GetDefaultPriveligeTree(CaseInfo caseInfo);


        /// <summary>
        /// 先获取移交树
        /// 其中包含指定部门以及指定角色过滤
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工作流-按部门及角色过滤后的移交树")]
        [WebInvoke(Method = "POST",
            UriTemplate = "WorkFlow/GetHandoverFilterTree")]
        [CityOperationInterceptor(InterceptionType.Both)]
        TreeNodeSerializable GetStepHandoverFilterTreeToUsers(CaseInfo caseInfo);


        /// <summary>
        /// 先获取移交树
        /// 其中包含指定部门以及指定角色过滤
        /// 采用拼树方式
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract(Name = "GetHandoverFilterHFTree")]
        [Description("工作流-移交拼树")]
        [WebInvoke(Method = "POST",
            UriTemplate = "WorkFlow/GetHandoverFilterHFTree")]
        [CityOperationInterceptor(InterceptionType.Both)]
        TreeNodeSerializable GetHandoverFilterHFTree(CaseInfo caseInfo);

        /// <summary>
        /// 带选择人树形
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract(Name = "GetHandoverFilterHFTree2")]
        [Description("工作流-移交拼树")]
        [WebInvoke(Method = "POST",
            UriTemplate = "WorkFlow/GetHandoverFilterHFTree2")]
        [CityOperationInterceptor(InterceptionType.Both)]
        TreeNodeSerializable GetHandoverFilterHFTree2(Stream stream);

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="caseinfo"></param>
        /// <returns></returns>
        [OperationContract(Name = "CaseSendMessage")]
        [Description("工作流-发送短信")]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseSendMessage")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string CaseSendMessage(CaseInfo caseinfo);

        #endregion

        #region 附件管理

        /// <summary>
        /// 批量上传附件信息
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("批量上传附件")]
        [WebInvoke(Method = "POST", UriTemplate = "AttachmentIn")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> SaveAttachmentInfo(List<Attachment> infos);

        /// <summary>
        /// 根据工程ID和附件文件夹类型返回附件信息列表
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取工程某类型附件列表")]
        [WebInvoke(Method = "GET", UriTemplate = "AttachmentOut?projectID={projectID}&fileType={fileType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<Attachment> GetAttachmentInfos(string projectID, string fileType);


        /// <summary>
        /// 按JOINID查找附件
        /// 适合登记类的附件
        /// </summary>
        /// <param name="flag">登记登记类型标识符，时间履历中tableID字段</param>
        /// <param name="GUID">登记类型GUID</param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取工程某类型附件下的具体附件列表")]
        [WebInvoke(Method = "GET", UriTemplate = "AttachmentOut2?flag={flag}&GUID={GUID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<Attachment> GetAttachmentInfos2(string flag, string GUID);

        /// <summary>
        /// 根据工程ID取得此工程相关的历次变更附件信息
        /// </summary>
        /// <param name="IDS">以逗号分割的GUID</param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取工程子流程某类型附件列表")]
        [WebInvoke(Method = "GET", UriTemplate = "AttachmentToOut?IDS={IDS}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<Attachment> GetAttachmentInfosByIDs(string IDS);

        /// <summary>
        /// 删除附件信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("删除工程附件")]
        [WebInvoke(Method = "GET", UriTemplate = "AttachmentDel?ID={ID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> DeleteAttachmentInfo(string ID);

        #endregion

        #region 项目管理入口

        /// <summary>
        /// 新立项
        /// </summary>
        /// <param name="pap"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateFreshProject")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> CreateFreshGasProejct(ProjectApproval pap);
        
        /// <summary>
        /// 修改工程的基础信息
        /// </summary>
        /// <param name="pap"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BaseProjectInfo")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateBaseProejctInfos(ProjectApproval pap);

        /// <summary>
        /// 获取用户立项信息(paging)
        /// </summary>
        /// <param name="easCode"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/UserApproval?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&filter={filter}")]
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectApproval> GetUserApprovalCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string filter);
        
        
        /// <summary>
        /// 获取用户派工信息
        /// </summary>
        /// <param name="easCode"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/UserDispatch?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetCanDispatchCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 删除工程
        /// </summary>
        /// <param name="pap"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DelBaseProject")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> DeleteBaseGasProejct(ProjectApproval pap);

        /// <summary>
        /// 新立项时开始流程
        /// </summary>
        /// <param name="pap"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartProjectCreateFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> BeginProjectCreateFlow(ProjectApproval pap);

        /// <summary>
        /// 根据ID返回在办或已办的案卷名称列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="menuType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ActiveNames?userID={userID}&menuType={menuType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<CaseInfo> GetLoginUserActiveNames(string userID,string menuType);

        #endregion

        #region 呈批件管理

        /// <summary>
        /// 获取甲方提供的EAS工程（paging）
        /// </summary>
        /// <param name="easCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/GivenEasProjects?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [Description("获取甲方提供的现有EAS工程列表")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectApproval> GetImportProjectsByGiven(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 手动更新中间表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/UpdateOAEasData")]
        [Description("手动更新中间表(M_EASGONGCHENG)")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> UpdateOAEasData(string userID);

        /// <summary>
        /// 从EAS上导入工程,开启流程
        /// </summary>
        /// <param name="listInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ImportEasProject")]
        [Description("EAS导入项目")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> BeginImportEasProjectInfo(List<ProjectApproval> listInfo);

        /// <summary>
        /// 获取工程主表基础信息内容
        /// </summary>
        /// <param name="projectID">项目ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MainInfo?projectID={projectID}")]
        [Description("获取ID对应的工程主表基础信息")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectApproval> GetProjectMainChartInfo(string projectID);

        /// <summary>
        /// 获取选用施工单位列表
        /// </summary>
        /// <param name="companyType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ConstructionCompany?companyType={companyType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<Option> GetConstructionCompanyOptions(string companyType);

        /// <summary>
        /// 获取选用主管领导
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ChargeMen?projectID={projectID}&roles={roles}&deptName={deptName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<Option> GetProjectChargeMan(string projectID, string roles, string deptName);
        #endregion

        #region 分派管理

        /// <summary>
        /// 一级分派
        /// </summary>
        /// <param name="fdi"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("一级分派")]
        [WebInvoke(Method = "POST", UriTemplate = "FirstDispatch")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> WalkingFirstDispatch(FirstDispatchInfo fdi);

        /// <summary>
        /// 一级分派后的重分派
        /// </summary>
        /// <param name="fdi"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("一级分派重分派")]
        [WebInvoke(Method = "POST", UriTemplate = "RepeatFirstDispatch")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> WalkingRepeatFirstDispatch(FirstDispatchInfo fdi);

        /// <summary>
        /// 一级分派不走流程的分派
        /// </summary>
        /// <param name="fdi"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("一级分派不走流程")]
        [WebInvoke(Method = "POST", UriTemplate = "FirstDispatchOutFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> WalkingOutFlowFirstDispatch(FirstDispatchInfo fdi);


        /// <summary>
        /// 获取保存的派工信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取保存的施工单位信息")]
        [WebInvoke(Method = "GET", UriTemplate = "DispatchInfo?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FirstDispatchInfo> GetProjectDispatchInfo(string projectID);



        /// <summary>
        /// 获取某工程施工二级分派的保存信息
        /// </summary>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取施工二级分派的保存信息")]
        [WebInvoke(Method = "GET", UriTemplate = "ConstructionDispatchInfo?CaseNO={CaseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ConstructionDispatch> GetConstructionDispatchInfos(string CaseNO);

        /// <summary>
        /// 获取某工程监理二级分派的保存信息
        /// </summary>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取监理二级分派的保存信息")]
        [WebInvoke(Method = "GET", UriTemplate = "SupervisionDispatchInfo?CaseNO={CaseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<SupervisionDispatch> GetSupervisionDispatchInfos(string CaseNO);

        /// <summary>
        /// 取一级分派和二级分派的详情
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取一级分派和二级分派的详情")]
        [WebInvoke(Method = "GET", UriTemplate = "DispatchTotalInfo?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FirstDispatchInfo> GetProjectTotalDispatchInfo(string projectID);

        /// <summary>
        /// 获取人员监管项目数量
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="userRole"></param>
        /// <param name="projectStatus"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取人员监管的工程数量")]
        [WebInvoke(Method = "GET", UriTemplate = "SupervisionCount?caseNO={caseNO}&userRole={userRole}&projectStatus={projectStatus}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<SupervisionCountInfo> GetUserSupervisionProjectCount(string caseNO, string userRole, string projectStatus);

        /// <summary>
        /// 获取案卷所属的施工单位类型
        /// </summary>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取案卷属于什么施工单位")]
        [WebInvoke(Method = "GET", UriTemplate = "CompanyType?caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string GetCaseCompanyType(string caseNO);
        #endregion

        #region 工程查询管理

        /// <summary>
        /// 获取可用分页显示的案卷列表（所有未删除的案卷）
        /// </summary>
        /// <param name="userID">登陆用户ID</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="easCode">EAS编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">正逆序 ASC||DESC</param>
        /// <returns>待结案卷列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/AllProject?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&projectState={projectState}&focusState={focusState}&manageDept={manageDept}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllProjectCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string focusState, string manageDept);



        /// <summary>
        /// 获取领导所属单位和下属单位案卷CASE（所有未删除的案卷）
        /// </summary>
        /// <param name="userID">登陆用户ID</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="easCode">EAS编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">正逆序 ASC||DESC</param>
        /// <returns>待结案卷列表</returns>
        [OperationContract]
        [Description("领导关注工程查询")]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/GetLeaderFocusCaseInfo?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&projectState={projectState}&focusState={focusState}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetLeaderAllProjectCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string focusState);

        /// <summary>
        /// 单位人员变更历史记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("单位人员变更历史记录")]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/crewChangeHistroy?projectID={projectID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<crewChangeHistroyModel> crewChangeHistroy(string userID, string projectID, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 获取登录用户办理过的办理节点列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("获取登录用户办理过的流程节点")]
        [WebInvoke(Method = "GET", UriTemplate = "NodesIDone?userID={userID}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> GetFlowNodesThatIDone(string userID, string projectID);


        /// <summary>
        /// 领料、推料查询（非表具）
        /// </summary>
        /// <param name="easCode"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("领料/退料-非表具")]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/QueryInstrument?easCode={easCode}&filter={filter}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<MaterialInstrument> GetProjectMaterialInstrument(string userID, string easCode, string filter,string pageSize, string pageIndex, string sortFields, string direction);


        /// <summary>
        /// 领料、推料查询（非/表具）合并为一张表
        /// </summary>
        /// <param name="easCode"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("领料-退料-非/表具-合并为一张表")]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/QueryAllInstrument?easCode={easCode}&filter={filter}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<MaterialInstrument> GetProjectAllMaterialInstrument(string userID, string easCode, string filter, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 领料、推料查询（表具）
        /// </summary>
        /// <param name="easCode"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("领料/退料-表具")]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/QueryUnInstrument?easCode={easCode}&filter={filter}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<MaterialInstrument> GetProjectMaterialUnInstrument(string userID, string easCode, string filter, string pageSize, string pageIndex, string sortFields, string direction);



        /// <summary>
        /// 完工结算单查询
        /// </summary>
        /// <param name="easCode"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("完工结算单")]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/FinishBill?easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FinishSettleBill> GetProjectFinishSettleInfo(string userID, string easCode, string pageSize, string pageIndex, string sortFields, string direction);

        #endregion

        #region 案卷管理查询

        /// <summary>
        /// 获取所有进行中的案卷
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/DoingFlow?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&currentTakeMan={currentTakeMan}&applyMan={applyMan}&activeName={activeName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetDoingFlowCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction,string currentTakeMan,string applyMan,string activeName);

        /// <summary>
        /// 获取所有已办理的案卷
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/DoneFlow?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&currentTakeMan={currentTakeMan}&applyMan={applyMan}&activeName={activeName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetDoneFlowCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction,string currentTakeMan,string applyMan ,string activeName);


        #endregion

        #region 分派处理

        /// <summary>
        /// 取得相应同级或下级的监理或施工负责人
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="manRole">角色：s-监理 c-施工</param>
        /// <param name="projectState"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "RoleMan?caseNO={caseNO}&manRole={manRole}&projectState={projectState}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<Option> GetSecondDispactMen(string caseNO, string manRole,string projectState);

        /// <summary>
        /// 施工二级分派
        /// </summary>
        /// <param name="cod"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConstructionSecondDispatch")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> DoConstructionSecondDispatch(ConstructionDispatch cod);

        /// <summary>
        /// 施工二级分派后的重分派
        /// </summary>
        /// <param name="cod"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("施工二级分派重分派")]
        [WebInvoke(Method = "POST", UriTemplate = "RepeatConstructionDispatch")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> DoRepeatConstructionDispatch(ConstructionDispatch cod);

        /// <summary>
        /// 监理二级分派
        /// </summary>
        /// <param name="svd"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SupervisionSecondDispatch")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> DoSupervisionSecondDispatch(SupervisionDispatch svd);

        /// <summary>
        /// 监理二级分派后的重分派
        /// </summary>
        /// <param name="svd"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("监理二级分派重分派")]
        [WebInvoke(Method = "POST", UriTemplate = "RepeatSupervisionDispatch")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> DoRepeatSupervisionDispatch(SupervisionDispatch svd);
        #endregion

        #region 任务管理

        /// <summary>
        /// 获取任务查询信息（分页）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/GetAllProjectTask?caseNO={caseNO}&isQueryNodes={isQueryNodes}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&projectState={projectState}&caseState={caseState}&activeName={activeName}&overtime={overtime}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectTaskInfo> GetAllProjectTask(string userID, string caseNO, string isQueryNodes, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string caseState, string activeName,string overtime);
        #endregion

        #region 人员变更

        /// <summary>
        /// 单位人员变更查询--已重写
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="firstDeptName"></param>
        /// <param name="secondDeptName"></param>
        /// <param name="departName"></param>
        /// <param name="roleName"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("人员变更-单位人员角色查询")]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/GetChangeDeptRoleUser?firstDeptName={firstDeptName}&secondDeptName={secondDeptName}&departName={departName}&roleName={roleName}&userName={userName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<User> GetChangeDeptRoleUser(string userID, string firstDeptName, string secondDeptName, string departName, string roleName, string userName);

        /// <summary>
        /// 工程已分派施工、监理单位人员角色查询
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns>field:seniorleader&subleader</returns>
        [OperationContract]
        [Description("人员变更-工程已分派单位人员角色查询")]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/GetDispatchedDeptRoleUser?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> GetDispatchedDeptRoleUser(string userID, string projectID);


        /// <summary>
        /// 人员变更
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="changeUser"></param>
        /// <returns></returns>
        [Description("人员变更-变更单位人员")]
        [OperationContract]
        [WebInvoke(Method = "POST",
             UriTemplate = "GasPipe/{userID}/ChangeDeptRoleUser")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> ChangeDeptRoleUser(string userID,ChangedUser changeUser);
        #endregion

        #region 开工报告管理
        /// <summary>
        /// 获取用户所有下级人员树
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="departID"></param>
        /// <returns></returns>
        [Description("开工报告管理入口-获取部门人员树")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetDepartTree?departID={departID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        TreeNodeSerializable GetDepartTree(string userID, string departID);
        
        /// <summary>
        /// 首节点假移交
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [Description("开工报告管理入口-获取首节点假移交树")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/GetStartHandoverTree")]
        [CityOperationInterceptor(InterceptionType.Both)]
        TreeNodeSerializable GetStartHandoverTree(string userID, CaseInfo caseInfo);

        /// <summary>
        /// 根据工程ID和案件编号获取最新在办勘察信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("开工报告管理在办箱-获取工程最新在办的勘察信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetLatestPrjSurveyInfo?caseNO={caseNO}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectSurvey> GetLatestPrjSurveyInfo(string userID, string caseNO, string projectID);

        /// <summary>
        /// 获取已完成施工二级分派的工程列表
        /// </summary>
        /// <returns></returns>
        [Description("开工报告管理入口-获取已完成施工二级分派工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetAllSecondProject?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<StartProjectInfo> GetAllSecondProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 已完成施工二级分派的工程报备列表
        /// </summary>
        /// <returns></returns>
        [Description("任务查看-获取已完成施工二级分派工程报备列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetAllSecondProjectRegister?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<StartProjectInfo> GetAllSecondProjectRegister(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);


        /// <summary>
        /// 开工报告获取已完成施工二级分派的工程列表
        /// </summary>
        /// <returns></returns>
        [Description("开工报告管理入口-获取已完成施工二级分派工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetAllSecondStartProject?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<StartProjectInfo> GetAllSecondStartProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 根据案卷编号取得开工案卷信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [Description("开工报告管理入口-获取开工案卷信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetStartCaseInfo?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<StartCaseInfo> GetStartCaseInfo(string userID, string caseNo);
        /// <summary>
        /// 新增勘察任务
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("开工报告管理入口-新增勘察任务")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/InsertPrjSurvey")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjSurvey(string userID, ProjectSurvey pb);
        /// <summary>
        /// 新增勘察任务开启工作流
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("开工报告管理入口-创建勘察任务工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/StartPrjSurvey")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> StartPrjSurvey(string userID, ProjectSurvey pb);

        /// <summary>
        /// 更新工程勘察任务信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("开工报告管理在办箱-分阶段更新工程勘察任务信息")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/UpdatePrjSurvey")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjSurvey(string userID, ProjectSurvey pb);

        /// <summary>
        /// 根据案件编号查询手持勘察确认详情列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [Description("开工报告管理在办箱-获取手持上传三方勘察确认详情列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetProjectSurveyDetailsByID?caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectSurveyDetail> GetProjectSurveyDetailsByID(string userID, string caseNO);

        /// <summary>
        /// 获取项目手持反馈信息
        /// 反馈路径：开工报告--复工报告--延时报告--停工报告
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <param name="FeedbackUserID"></param>
        /// <param name="flowName"></param>
        /// <param name="activeName"></param>
        /// <returns></returns>
        [Description("通用-获取所有手持反馈信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetProjectMobileFeedbacks?projectID={projectID}&caseNO={caseNO}&FeedbackUserID={FeedbackUserID}&flowName={flowName}&activeName={activeName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectFeedBackInfo> GetProjectMobileFeedbacks(string userID, string projectID, string caseNO, string FeedbackUserID, string flowName, string activeName);

        /// <summary>
        /// 取得当前工作流默认承办人联系人信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="activeID"></param>
        /// <returns></returns>
        [Description("开工报告管理-获取默认承办人联系信息")]
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StartManage/{userID}/GetUndertakeManInfoByActiveID?activeID={activeID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<UndertakeManInfo> GetUndertakeManInfoByActiveID(string userID, string activeID);

        /// <summary>
        /// 项目查询时从开停复工报备表查询工程信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="changeType"></param>
        /// <returns></returns>
        [Description("开工报告管理-项目查询开停复工")]
        [OperationContract]
        [WebInvoke(Method = "GET",UriTemplate = "StartManage/{userID}/GetProjectReportDetails?projectID={projectID}&changeType={changeType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ReportQueryModel> GetProjectReportDetails(string userID, string projectID, string changeType);














        /// <summary>
        /// 获取已完成施工二级分派的工程列表
        /// </summary>
        /// <returns></returns>
        [Description("停工报告管理入口-获取已完成施工二级分派工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetAllSecondStopProject?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<StartProjectInfo> GetAllSecondStopProject(string userID, string taskName, string projectName,
            string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType,
            string approvalMan, string dateFrom, string dateTo);



        /// <summary>
        /// 新增停工申请
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("停工报告管理入口-新增停工报告")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/InsertPrjStop")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjStop(string userID, ProjectStop pb);
        /// <summary>
        /// 新增停工申请开启工作流
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("停工报告管理入口-创建停工报告工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/CreatePrjStopFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjStopFlow(string userID, ProjectStop pb);

        /// <summary>
        /// 更新停工报告信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("停工报告管理在办箱-分阶段更新停工报告信息")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/UpdatePrjStop")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjStop(string userID, ProjectStop pb);

        /// <summary>
        /// 根据工程ID和案件编号获取最新在办停工信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("停工报告管理在办箱-获取工程最新在办停工信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetLatestPrjStopInfo?caseNO={caseNO}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectStop> GetLatestPrjStopInfo(string userID, string caseNO, string projectID);

        /// <summary>
        /// 获取已完成施工二级分派的工程列表
        /// </summary>
        /// <returns></returns>
        [Description("延时报告管理入口-获取已完成施工二级分派工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetAllSecondDelayProject?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<StartProjectInfo> GetAllSecondDelayProject(string userID, string taskName, string projectName,
            string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType,
            string approvalMan, string dateFrom, string dateTo);


        /// <summary>
        /// 新增延时申请
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("延时报告管理入口-新增延时报告")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/InsertPrjDelay")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjDelay(string userID, ProjectDelay pb);
        /// <summary>
        /// 新增延时申请开启工作流
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("延时报告管理入口-创建延时报告工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/CreatePrjDelayFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjDelayFlow(string userID, ProjectDelay pb);

        /// <summary>
        /// 更新延时报告信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("延时报告管理在办箱-分阶段更新延时报告信息")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/UpdatePrjDelay")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjDelay(string userID, ProjectDelay pb);

        /// <summary>
        /// 根据工程ID和案件编号获取最新在办延时信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("延时报告管理在办箱-获取工程最新在办延时信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetLatestPrjDelayInfo?caseNO={caseNO}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectDelay> GetLatestPrjDelayInfo(string userID, string caseNO, string projectID);

        /// <summary>
        /// 获取已完成施工二级分派的工程列表
        /// </summary>
        /// <returns></returns>
        [Description("复工报告管理入口-获取已完成施工二级分派工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetAllSecondRestartProject?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<StartProjectInfo> GetAllSecondRestartProject(string userID, string taskName, string projectName,
            string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType,
            string approvalMan, string dateFrom, string dateTo);


        /// <summary>
        /// 新增复工申请
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("复工报告管理入口-新增复工报告")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/InsertPrjRestart")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjRestart(string userID, ProjectRestart pb);
        /// <summary>
        /// 新增复工申请开启工作流
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("复工报告管理入口-创建复工报告工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/CreatePrjRestartFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjRestartFlow(string userID, ProjectRestart pb);

        /// <summary>
        /// 更新复工报告信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("复工报告管理在办箱-分阶段更新复工报告信息")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/UpdatePrjRestart")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjRestart(string userID, ProjectRestart pb);

        /// <summary>
        /// 根据工程ID和案件编号获取最新在办复工信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("复工报告管理在办箱-获取工程最新在办复工信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetLatestPrjRestartInfo?caseNO={caseNO}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectRestart> GetLatestPrjRestartInfo(string userID, string caseNO, string projectID);

        /// <summary>
        /// 短信补发
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程短信管理-发送多条短信")]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/SendMultiMessage")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> SendMultiMessage(string UserID);

        /// <summary>
        /// 获取已发送短信列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程短信管理-获取已发送短信列表")]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetSentMessage")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectMessageInfo> GetSentMessage(string UserID);

        /// <summary>
        /// 通过projectId,caseNo查询工程短信列表（分页）
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程短信管理-获取工程短信分页列表")]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetProjectMessageListWithPaging?projectID={projectID}&caseNO={caseNO}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectMessageInfo> GetProjectMessageListWithPaging(string userID, string projectID, string caseNO, string pageSize, string pageIndex, string sortFields, string direction);

       /*------------------------------
       --进度管理接口
        --------------------------------*/


        /// <summary>
        /// 新增工程进度信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程进度管理入口-新增工程进度")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/InsertPrjProgress")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjProgress(string userID, ProjectProgress pb);


        /// <summary>
        /// 获取最新保存的工程进度信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("工程进度管理入口-获取工程进度信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetLatestPrjProgressInfo?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectProgress> GetLatestPrjProgressInfo(string userID, string projectID);



        /// <summary>
        /// 新增报备信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程报备管理入口-新增工程报备")]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/InsertPrjRegister")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjRegister(string userID, ProjectRegister pb);


        /// <summary>
        /// 获取最新保存的工程报备信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("工程报备管理入口-获取工程报备信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StartManage/{userID}/GetLatestPrjRegisterInfo?projectID={projectID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectRegister> GetLatestPrjRegisterInfo(string userID, string projectID, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 获取所有可以用于发起报验任务的工程信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("报验管理-条件查询可发起报验任务的工程")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/GetInspectProjectList?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectApproval> GetInspectProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);
        
        /// <summary>
        /// 获取所有已经发起报验任务的施工
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("报验管理-条件查询已发起报验任务的施工")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/GetViewInspectProjectList?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectApproval> GetViewInspectProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);


        /// <summary>
        /// 创建施工报验工作流
        /// 新增施工报验
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("报验管理-新增施工报验")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/InsertConstructInspect")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertConstructInspect(string userID, ConstructInspectInfo pb);

        /// <summary>
        /// 创建施工报验工作流
        /// 修改施工报验
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("报验管理-修改施工报验")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/UpdateConstructInspect")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateConstructInspect(string userID, ConstructInspectInfo pb);

        /// <summary>
        /// 创建施工报验工作流
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("报验管理-创建施工报验流程")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/StartConstructInspect")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> StartConstructInspect(string userID, ConstructInspectInfo pb);
        /// <summary>
        /// 创建无损探伤工作流
        /// 新增无损探伤
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("报验管理-新增无损探伤")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/InsertNDTInfo")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<NDTWeldInfo> InsertNDTInfo(string userID, NDTExInfo pb);

        /// <summary>
        /// 创建无损探伤工作流
        /// 修改无损探伤
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("报验管理-修改无损探伤")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/UpdateNDTInfo")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<NDTWeldInfo> UpdateNDTInfo(string userID, NDTExInfo pb);

        /// <summary>
        /// 在办箱获取无损探伤上报信息
        /// </summary>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [Description("在办箱-获取无损探伤上报信息")]
        [OperationContract]
        [WebInvoke(Method = "GET",  UriTemplate = "GetReportNDTInfo?caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<NDTExInfo> GetReportNDTInfo(string caseNO);
        
        /// <summary>
        /// 创建无损探伤工作流
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("报验管理-创建无损探伤流程")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StartManage/{userID}/StartNDTFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> StartNDTFlow(string userID, NDTInfo pb);

        /// <summary>
        /// 在报验查询时查找施工报验
        /// </summary>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        [Description("报验查询--根据案件编号查询施工报验发起信息")]
        [OperationContract]
        [WebInvoke(Method = "GET",UriTemplate = "GetReportConstructInspect?CaseNO={CaseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ConstructInspectInfo> GetReportConstructInspect(string CaseNO);
        
        /// <summary>
        /// 在报验查询时查找施工报验详情
        /// </summary>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        [Description("报验查询--根据案件编号查询施工报验发起信息和反馈列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetConstructInspectDetail?CaseNO={CaseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ConstructInspectDetailInfo> GetConstructInspectDetail(string CaseNO);

        /// <summary>
        /// 条件查询施工报验记录
        /// 可模糊查询
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="process"></param>
        /// <param name="feedBackManID"></param>
        /// <param name="fbDateFrom"></param>
        /// <param name="fbDateTo"></param>
        /// <param name="launchManID"></param>
        /// <param name="launchDateFrom"></param>
        /// <param name="launchDateTo"></param>
        /// <returns></returns>
        [Description("报验查询--条件查询施工报验")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetConstructInspectExList?projectID={projectID}&process={process}&feedBackManID={feedBackManID}&fbDateFrom={fbDateFrom}&fbDateTo={fbDateTo}&launchManID={launchManID}&launchDateFrom={launchDateFrom}&launchDateTo={launchDateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ConstructInspectExInfo> GetConstructInspectExList(string projectID, string process, string feedBackManID, string fbDateFrom, string fbDateTo, string launchManID, string launchDateFrom, string launchDateTo);
        /// <summary>
        /// 条件查询无损探伤记录
        /// 可模糊查询
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="launchManID"></param>
        /// <param name="launchDateFrom"></param>
        /// <param name="launchDateTo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("报验查询--条件查询无损探伤")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNDTDetailExList?projectID={projectID}&launchManID={launchManID}&launchDateFrom={launchDateFrom}&launchDateTo={launchDateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<NDTDetailExInfo> GetNDTDetailExList(string projectID, string launchManID, string launchDateFrom, string launchDateTo, string pageSize, string pageIndex, string sortFields, string direction);




        /***********************************************************/
        /*创建施工报验流程时的工程查询信息*/

        /// <summary>
        /// 查询施工报验和无损探伤的工程发起信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("施工报验-项目查询模块")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryProjectInspectFlows?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectInspectFlowInfo> QueryProjectInspectFlows(string projectID);

        /// <summary>
        /// 根据所有条件进行施工报验信息的查询
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="process"></param>
        /// <param name="launchManID"></param>
        /// <param name="launchDateFrom"></param>
        /// <param name="launchDateTo"></param>
        /// <returns></returns>
        [Description("报验查询-施工报验查看")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryProjectInspectFlows2?projectID={projectID}&process={process}&launchManID={launchManID}&launchDateFrom={launchDateFrom}&launchDateTo={launchDateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectInspectFlowInfo> QueryProjectInspectFlows2(string projectID, string process, string launchManID, string launchDateFrom, string launchDateTo);

        /// <summary>
        /// 查询施工报验和无损探伤的工程发起信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("无损探伤-项目查询模块")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryProjectNDTFlows?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectInspectFlowInfo> QueryProjectNDTFlows(string projectID);
        
        /// <summary>
        /// 根据所有条件进行无损探伤信息的查询
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="launchManID"></param>
        /// <param name="launchDateFrom"></param>
        /// <param name="launchDateTo"></param>
        /// <returns></returns>
        [Description("报验查询-无损探伤查看")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryProjectNDTFlows2?projectID={projectID}&launchManID={launchManID}&launchDateFrom={launchDateFrom}&launchDateTo={launchDateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectInspectFlowInfo> QueryProjectNDTFlows2(string projectID,  string launchManID, string launchDateFrom, string launchDateTo);

        

        /// <summary>
        /// 根据所有条件进行施工报验信息的查询
        /// </summary>
        /// <param name="process"></param>
        /// <param name="flowStatus"></param>
        /// <param name="userID"></param>
        /// <param name="planDateFrom"></param>
        /// <param name="planDateTo"></param>
        /// <returns></returns>
        [WebGet]
        [Description("报验查询-条件查询符合权限的所有施工报验")]
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectInspectFlowInfo> QueryAllProjectInspectFlows(string process, string flowStatus, string userID, string planDateFrom, string planDateTo, string pageSize, string pageIndex, string sortFields, string direction);


        /// <summary>
        /// 查询无损探伤在办箱中用于报告检测修复情况的一系列表单元素
        /// </summary>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [Description("无损探伤在办箱--根据案件编号查询无损探伤信息(检测单位填写检测信息用)")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNDTDetailExByCaseNo?caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<NDTDetailExInfo> GetNDTDetailExByCaseNo(string caseNO);

        /// <summary>
        /// 查询无损探伤在办箱中用于显示无损探伤检测修复情况的一系列表单元素
        /// </summary>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [Description("无损探伤在办箱--根据案件编号查询无损探伤信息(任务整改查看无损探伤信息)")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNDTDetailEx1ByCaseNo?caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<NDTDetailExInfo> GetNDTDetailEx1ByCaseNo(string caseNO);

        /// <summary>
        /// 无损探伤在办箱检测人员填写检测信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="testManID"></param>
        /// <param name="testMan"></param>
        /// <param name="isQualified"></param>
        /// <param name="attachment"></param>
        /// <param name="unReason"></param>
        /// <returns></returns>
        [Description("无损探伤在办箱-焊缝检测信息填写")]
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Both)]
        string NDTTestAdd(string ID, string testManID, string testMan, string isQualified, string plateNum, string testType, string attachment, string unReason);
        #endregion

        #region 签证管理
        #region 签证单管理入口
        /// <summary>
        /// 取得满足办理签证条件的工程信息列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("签证管理入口-获取已完成施工二级分派分页工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetAllSecondVisaProject?projectName={projectName}&easCode={easCode}&isFromStartTask={isFromStartTask}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllSecondVisaProject(string userID, string projectName, string easCode, string isFromStartTask, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 签证管理入口-获取立案信息分页列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("签证管理入口-条件查询可发起联系单的工程")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetContactProjectList?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetContactProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 签证管理入口-获取工程联系单分页列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("签证管理入口-获取已完成施工二级工程联系单列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetAllSecondConfirmProject?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllSecondConfirmProject(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        

        /// <summary>
        /// 根据projectId,stage(联系单/确认单),caseStatus(是否办结)查询工程联系单列表（分页）
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="projectID"></param>
        /// <param name="planStartDateFrom"></param>
        /// <param name="planStartDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <returns></returns>
        [Description("签证管理-获取工程联系单分页列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetLatestPrjContactInfo?stage={stage}&projectID={projectID}&planStartDateFrom={planStartDateFrom}&planStartDateTo={planStartDateTo}&caseStatus={caseStatus}&CaseNO={CaseNO}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectContactList> GetLatestPrjContactInfo(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction);


        /// <summary>
        /// 根据projectId,stage(联系单/确认单),caseStatus(是否办结)查询工程联系单列表（分页）
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="stage"></param>
        /// <param name="planStartDateFrom"></param>
        /// <param name="planStartDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("签证管理-获取工程量确认单分页列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetLatestPrjConfirmInfo?stage={stage}&projectID={projectID}&CaseNO={CaseNO}&contactCaseNO={contactCaseNO}&planStartDateFrom={planStartDateFrom}&planStartDateTo={planStartDateTo}&caseStatus={caseStatus}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectQuantityConfirm> GetLatestPrjConfirmInfo(string userID, string stage, string projectID, string CaseNO, string contactCaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction);


        /// <summary>
        /// 根据projectId,CaseNO查询工程签证单列表（分页）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="CaseNO"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("签证管理-获取工程签证单分页列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetLatestPrjVisaInfo?projectID={projectID}&CaseNO={CaseNO}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectVisaInfo> GetLatestPrjVisaInfo(string userID, string projectID, string CaseNO, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 新增工程联系单
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("签证管理入口-新增工程联系单")]
        [WebInvoke(Method = "POST", UriTemplate = "VisaManage/{userID}/InsertPrjContact")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjContact(string userID, ProjectContactList pb);
        /// <summary>
        /// 更新工程联系单
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("签证管理在办箱-更新工程联系单")]
        [WebInvoke(Method = "POST", UriTemplate = "VisaManage/{userID}/UpdatePrjContact")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjContact(string userID, ProjectContactList pb);
        /// <summary>
        /// 新增工程量确认单
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("签证管理入口-新增工程量确认单")]
        [WebInvoke(Method = "POST", UriTemplate = "VisaManage/{userID}/InsertPrjConfirm")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjConfirm(string userID, ProjectQuantityConfirm pb);
        /// <summary>
        /// 更新工程量确认单
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("签证管理在办箱-更新工程量确认单")]
        [WebInvoke(Method = "POST", UriTemplate = "VisaManage/{userID}/UpdatePrjConfirm")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjConfirm(string userID, ProjectQuantityConfirm pb);

        /// <summary>
        /// 新增工程签证单
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("签证管理在办箱-新增工程签证单")]
        [WebInvoke(Method = "POST", UriTemplate = "VisaManage/{userID}/InsertPrjVisa")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjVisa(string userID, ProjectVisaInfo pb);
        /// <summary>
        /// 更新工程签证单
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("签证管理在办箱-更新工程签证单")]
        [WebInvoke(Method = "POST", UriTemplate = "VisaManage/{userID}/UpdatePrjVisa")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjVisa(string userID, ProjectVisaInfo pb);

        /// <summary>
        /// 签证管理入口-创建工程联系单工作流返回工作流编号
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("签证管理入口-创建工程联系单工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "VisaManage/{userID}/CreatePrjContactFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjContactFlow(string userID, ProjectContactList pb);

        /// <summary>
        /// 签证管理入口-创建工程量确认单工作流返回工作流编号
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("签证管理入口-创建工程量确认单工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "VisaManage/{userID}/CreatePrjConfirmFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjConfirmFlow(string userID, ProjectQuantityConfirm pb);

        /// <summary>
        /// 项目查询联系单/确认单信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="changeType"></param>
        /// <returns></returns>
        [Description("签证管理-项目查询确认单/联系单")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetProjectVisaDetails?projectID={projectID}&changeType={changeType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ReportQueryModel> GetProjectVisaDetails(string userID, string projectID, string changeType);

        /// <summary>
        /// 项目查询联系单/确认单信息检索查询-修改newState==oldState，为活着办理过的工程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="changeType"></param>
        /// <returns></returns>
        [Description("签证管理-项目查询确认单/联系单V1")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetProjectVisaDetailsV1?projectID={projectID}&changeType={changeType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ReportQueryModel> GetProjectVisaDetailsV1(string userID, string projectID, string changeType);

        /// <summary>
        /// 根据projectId,stage(联系单/确认单)查询工程量确认单信息用于预览生成Excel
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="stage"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("签证管理-项目查询获取确认单预览信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VisaManage/{userID}/GetProjectLatestPrjConfirmInfo?stage={stage}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectQuantityConfirm> GetProjectLatestPrjConfirmInfo(string userID, string stage, string projectID);
        #endregion
        #endregion

        #region 设计变更管理入口

        /// <summary>
        /// 获取有过施工或客户发起设计变更的工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("获取发起过施工设计变更或客户设计变更的工程列表(设计变更查询)")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChange/{userID}/DesignChangeQuery?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&JL={JL}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetDesignChangedProjects(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string JL, string dateFrom, string dateTo);
        
        /// <summary>
        /// 获取登录用户所在施工单位关联的工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("设计变更-获取登录用户所在施工单位关联的工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChange/{userID}/ContactProjects?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetRoleContactProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);
        
        /// <summary>
        /// 新增工程变更单(施工单位类)
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-施工单位发起的变更信息保存和修改")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/ConstructionInfo")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> ConstructionDesignChangeUpdate(ProjectDesignChange pdc);

        /// <summary>
        /// 获取工程最终保存的变更信息(施工)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [Description("设计变更-获取施工单位发起的变更信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChange/{userID}/GetConsInfo?projectID={projectID}&caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectDesignChange> GetConsDesignChangeSaveInfo(string userID, string projectID, string caseNO);

        /// <summary>
        /// 施工单位发起的设计变更提交
        /// 开启工作流
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-施工单位发起的变更创建流程")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/ConstructionFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> ConstructionDesignChangeInFLow(ProjectDesignChange pdc);

        /// <summary>
        /// 获取市场发展处和设计院属性的部门
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="deptName"></param>
        /// <returns></returns>
        [Description("设计变更-获取市场发展处和设计院属性的部门")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeptNames?projectID={projectID}&deptName={deptName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<Option> GetDeptListOfSomeProperty(string projectID,string deptName);

        /// <summary>
        /// 获取市场发展处和设计院属性的部门下的人
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        [Description("设计变更-获取市场发展处和设计院属性的部门下的人")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeptEmployees?groupID={groupID}&role={role}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<Option> GetEmployeesInDept(string groupID, string role);

        /// <summary>
        /// 监理意见填写(施工)
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-施工单位发起的变更监理单位意见")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/SupervisionOpinion")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateSupervisionDeptOpinion(ProjectDesignChange pdc);

        /// <summary>
        /// 建设单位二次确认(施工)
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-施工单位发起的变更建设单位二次确认")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/TwiceSure")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateConstructionTwiceSureInfo(ProjectDesignChange pdc);

        /// <summary>
        /// 市场发展处二次确认(施工)
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-施工单位发起的变更市场发展处确认")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/MarketDevelopSure")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateMarketDevelopmentSureInfo(ProjectDesignChange pdc);

        /// <summary>
        /// 设计院二次确认(施工)
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-施工单位发起的变更设计院确认")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/ConsDesignDeptSure")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateConsDeptSureInfo(ProjectDesignChange pdc);

        /// <summary>
        /// 获取登录用户发起的施工变更任务列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("设计变更-获取登录用户发起的施工变更任务列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChange/{userID}/ConsDesignChangeTasks?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectDesignChange> GetConsDesignChangeTasks(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectID);

        /// <summary>
        /// 获取登录用户所在某一顶级单位关联的工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("设计变更-获取登录用户所在顶级单位关联的工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChange/{userID}/MarketDevelopProjects?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetLoginTopDeptContactProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 获取工程最终保存的变更信息(客户)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [Description("设计变更-获取客户发起的变更信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChange/{userID}/CustomerDesignInfo?projectID={projectID}&caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectDesignChange> GetCustomerDesignChangeSaveInfo(string userID, string projectID, string caseNO);
        
        #region 客户发起的设计变更
        /// <summary>
        /// 新增工程变更单(客户类)
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-客户发起的变更信息保存和修改")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/CustomerDesignChangeInfo")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> CustomerDesignChangeUpdate(ProjectDesignChange pdc);

        /// <summary>
        /// 客户发起的设计变更提交
        /// 开启工作流
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-客户发起的变更创建流程")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/CustomerDesignChangeFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> CustomerDesignChangeInFLow(ProjectDesignChange pdc);

        /// <summary>
        /// 设计院二次确认(客户)
        /// </summary>
        /// <param name="pdc"></param>
        /// <returns></returns>
        [Description("设计变更-施工单位发起的变更设计院确认")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChange/CustomerDesignDeptSure")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateCustomerDeptSureInfo(ProjectDesignChange pdc);

        /// <summary>
        /// 获取登录用户发起的客户变更任务列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("设计变更-获取登录用户发起的客户变更任务列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChange/{userID}/CustomerDesignChangeTasks?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectDesignChange> GetCustomDesignChangeTasks(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo,string projectID);
        #endregion
        /// <summary>
        /// 项目查询变更项所需的详情
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="changeType"></param>
        /// <returns></returns>
        [Description("设计变更-项目查询模块")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChange/FixQuery?projectID={projectID}&changeType={changeType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<DesignChangeFixQueryModel> QueryProjectDesignChangeItems(string projectID, string changeType);

        /// <summary>
        /// 获取某人的顶级单位
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [Description("获取某人的顶级单位")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UserTopDeptInfo?userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Dictionary<string, string> QueryUserTopDeptInfo(string userID);
        #endregion

        #region 测绘任务
        /// <summary>
        /// 获取有过测绘任务的工程的列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("获取有过测绘任务或竣工资料测绘审核的工程的列表(测绘任务查询)")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/{userID}/MapingCheckedProjects?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetMapingCheckedProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 获取登录用户所在施工单位关联的工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("测绘任务-获取登录用户所在施工单位关联的工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/{userID}/MapingProjects?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetCanMapingProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 保存测绘任务的信息
        /// </summary>
        /// <param name="mtk"></param>
        /// <returns></returns>
        [Description("保存测绘任务的信息")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/BaseMapingTask")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdateMapingTaskInfo(MapingTask mtk);

        /// <summary>
        /// 获取保存的测绘任务的信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("获取保存的测绘任务的信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/MapingTaskInfo?userID={userID}&projectID={projectID}&caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<MapingTask> GetMapingTaskBaseInfo(string userID, string projectID,string caseNO);

        /// <summary>
        /// 提交测绘任务保存的信息，发起流程
        /// </summary>
        /// <param name="mTk"></param>
        /// <returns></returns>
        [Description("发起测绘任务的流程")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/StartMapingTask")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> StartMapingTaskFlow(MapingTask mTk);

        /// <summary>
        /// 根据条件查询测绘任务
        /// 如果条件全部空，则返回记录条数为0
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskCode"></param>
        /// <param name="taskType"></param>
        /// <param name="pressLevel"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="mapingMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("测绘任务-获取测绘任务列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/{userID}/TaskLists?taskCode={taskCode}&taskType={taskType}&pressLevel={pressLevel}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&mapingMan={mapingMan}&dateFrom={dateFrom}&dateTo={dateTo}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<MapingTask> GetTaskListForLogin(string userID, string taskCode, string taskType, string pressLevel, string pageSize, string pageIndex, string sortFields, string direction, string mapingMan,
             string dateFrom, string dateTo,string projectID);

        /// <summary>
        /// 根据案件编码和任务IDO获取反馈信息记录
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="ID0"></param>
        /// <param name="stepName"></param>
        /// <returns></returns>
        [Description("测绘任务-获取测绘任务反馈信息记录")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/FeedBackInfo?caseNO={caseNO}&ID0={ID0}&stepName={stepName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectFeedBackInfo> GetFeedBackListAboutMapingTask(string caseNO, string ID0, string stepName);

        /// <summary>
        /// 作废测绘任务
        /// </summary>
        /// <param name="mtk"></param>
        /// <returns></returns>
        [Description("测绘任务-作废测绘任务")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/InvalidTask")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InvalidateMapingTaskItem(MapingTask mtk);

        /// <summary>
        /// 项目查询测绘任务相关信息 
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [Description("项目查询--管网测绘")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/FixQuery?projectID={projectID}&flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FixTaskQueryModel> GetFixedMapingTaskItem(string projectID, string flowName);
        /// <summary>
        /// 导入GIS
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [Description("管网测绘-导入GIS工程详细信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/{userID}/mappingGis?caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<string> mappingGis(string userID,string caseNO);
        #region 竣工资料测绘审核相关




        /// <summary>
        /// 竣工资料审核的工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-获取登录用户所在顶级单位关联的工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/{userID}/FinishCheckMapingProjects?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetLoginTopDeptFinishCheckMapingProjects(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 获取登录用户未下发的竣工资料测绘审核任务
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-获取登录用户未下发的竣工资料测绘审核的任务")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/{userID}/WaitSendFinshMapingTasks?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FinishCheckMapingReview> GetNeedSendFinishMapingTasks(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);
        /// <summary>
        /// 导入一条竣工资料测任务
        /// </summary>
        /// <param name="fcm"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-导入竣工资料测绘审核任务")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/ImportFinishMapingTask")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> ImportFinishMapingTaskReview(FinishCheckMapingReview fcm);

        
        /// <summary>
        /// 编辑竣工资料测任务
        /// </summary>
        /// <param name="fcm"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-编辑竣工资料测绘审核任务")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/EditFinishMapingTask")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> EditFinishMapingTaskReviewInfo(FinishCheckMapingReview fcm);


        /// <summary>
        /// 获取某条竣工资料测绘审核任务（根据caseNO和ID）
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-获取某条竣工资料测绘审核任务")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/FinishMapingTaskItem?ID={ID}&caseNO={caseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FinishCheckMapingReview> GetOneMapingReviewTaskInfo(string ID, string caseNO);

        /// <summary>
        /// 竣工资料测绘审核任务下发
        /// </summary>
        /// <param name="fcm"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-竣工资料测绘审核任务下发")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/FinishMapingTaskSend")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> FinishMapingReviewTaskSend(FinishCheckMapingReview fcm);


        /// <summary>
        /// 竣工资料测绘审核官方录入审核
        /// </summary>
        /// <param name="fcm"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-竣工资料测绘审核官网录入与审核")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/FinishMapingTaskAudit")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> FinishMapingReviewTaskAudit(FinishCheckMapingReview fcm);

        /// <summary>
        /// 竣工资料测绘审核任务复核
        /// </summary>
        /// <param name="fcm"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-竣工资料测绘审核任务复核")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/FinishMapingTaskReAudit")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> FinishMapingReviewTaskReAudit(FinishCheckMapingReview fcm);

        /// <summary>
        /// 获取登录用户发起的竣工资料测绘审核任务
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-获取登录用户发起的竣工资料测绘审核任务")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/{userID}/FinishMapingTasksQuery?projectName={projectName}&taskCode={taskCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<FinishCheckMapingReview> GetLoginLaunchFinishMapingTasks(string userID, string projectName, string taskCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo,string projectID);

        /// <summary>
        /// 获取未进行竣工资料测绘审核发起的有管网测绘的工程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-获取未进行竣工资料测绘审核的工程")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MapingTask/{userID}/NoFinishMapingProjects?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetProjectsNotFinishMapingReview(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 手动输入竣工资料测绘审核任务号
        /// </summary>
        /// <param name="fcm"></param>
        /// <returns></returns>
        [Description("工程竣工资料测绘审核-人工输入竣工资料测绘审核任务")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MapingTask/HumanInputFinishMapingTask")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> HumanInputFinishMapingReviewTask(FinishCheckMapingReview fcm);
        #endregion

        #endregion

        #region 定位服务

        /// <summary>
        /// WCF matches UriTemplate variables to parameter names without regard to case. So the
        /// query variable AreaID fills the parameter areaID. A request such as
        /// GetProjectArea?AreaID=17 calls this method with "17" as a string. A request with no
        /// AreaID in the query reaches the method with areaID set to null, so the implementation
        /// has to handle both the empty case and the missing case. The result type matches the one
        /// SaveProjectArea returns, so both directions use the same area payload.
        /// </summary>
        [Description("获取工程区域")]
        /// <summary>
        /// 获取工程区域
        /// </summary>
        /// <param name="AreaID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetProjectArea?AreaID={AreaID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        ProjectAreaResult GetProjectArea(string areaID);

        /// <summary>
        /// Because the only parameter is a Stream, WCF does not deserialize the POST body. It hands
        /// the raw request bytes to the method. Reading and parsing the stream, and choosing its
        /// text encoding and format, are up to the implementation. A client may send any body shape
        /// the implementation accepts, and the contract does not check it. The method returns the
        /// same ProjectAreaResult type that GetProjectArea uses, so a client can read the saved
        /// area back through the same type.
        /// </summary>
        [Description("保存工程区域")]
        /// <summary>
        /// 保存工程区域
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveProjectArea")]
        [CityOperationInterceptor(InterceptionType.Both)]
        ProjectAreaResult SaveProjectArea(Stream stream);

        /// <summary>
        /// This is a GET with one query variable, so GetExistingValue?field=X passes "X" to the
        /// method unchanged. An empty value (field=) arrives as an empty string, while a request
        /// with no field in the query arrives as null. The contract itself does not limit which
        /// field names are accepted. Any check on field is left to the implementation.
        /// </summary>
        [Description("获取已有值")]
        /// <summary>
        /// 获取已有值
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetExistingValue?field={field}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        ExistingValueResult GetExistingValue(string field);

        /// <summary>
        /// Each of the seven filters is a separate string query variable. A caller may send only
        /// some of them, and the ones left out arrive as null rather than as empty strings. EASCode
        /// is written in capitals in both the template and the parameter, but matching is
        /// case-insensitive either way. The method returns one ProjectAreaListResult for every
        /// match rather than paging through them. No pageSize or pageIndex is accepted here, unlike
        /// the list operations elsewhere in this contract.
        /// </summary>
        [Description("工程查询定位")]
        [OperationContract]
        [WebGet(UriTemplate = "queryProjectAreaByCondition?projectName={projectName}&projectState={projectState}&contact={contact}&supervision={supervision}&construct={construct}&EASCode={EASCode}&projectType={projectType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        ProjectAreaListResult queryProjectAreaByCondition(string projectName, string projectState, string contact, string supervision, string construct, string EASCode, string projectType);

        /// <summary>
        /// startDate and endDate come in as raw strings from the query. WCF does not convert them
        /// to DateTime here, so their parsing and accepted format are decided by the
        /// implementation. A request that leaves out either date passes null for it. code, type and
        /// state are also plain strings with no conversion. The method returns one
        /// MappingPointListResult rather than a paged Results wrapper.
        /// </summary>
        [Description("测绘点查询定位")]
        [OperationContract]
        [WebGet(UriTemplate = "queryMappingPointByCondition?code={code}&type={type}&state={state}&startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        MappingPointListResult queryMappingPointByCondition(string code, string type, string state, string startDate, string endDate);


        /// <summary>
        /// Both values come from the query string, as in GetMappingTask?userID=a&amp;activeName=b.
        /// The user is not taken from the path here, unlike the operations under the
        /// MapingTask/{userID}/ routes. The result is a single MappingTaskInfoResult, not a Results
        /// list. A request that leaves out activeName reaches the method with it set to null.
        /// </summary>
        [Description("获取测绘任务")]
        [OperationContract]
        [WebGet(UriTemplate = "GetMappingTask?userID={userID}&activeName={activeName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        MappingTaskInfoResult GetMappingTask(string userID, string activeName);



        #endregion

        #region 接送气管理
        #region 接气管理入口
        /// <summary>
        /// 获取所有已经完成施工二级分派的工程
        /// </summary>
        /// <returns></returns>
        [Description("接送气查询-获取已完成施工二级分派工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReceiveGasManage/{userID}/GetAllSecondGasProject?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllSecondGasProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 新增接气申请
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("接气管理入口-新增接气报告")]
        [WebInvoke(Method = "POST", UriTemplate = "ReceiveGasManage/{userID}/InsertPrjReceiveGas")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjReceiveGas(string userID, ProjectReceiveGasTask pb);
        /// <summary>
        /// 新增接气申请开启工作流
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("接气管理入口-创建接气报告工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReceiveGasManage/{userID}/CreatePrjReceiveGasFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjReceiveGasFlow(string userID, ProjectReceiveGasTask pb);

        /// <summary>
        /// 更新接气报告信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("接气管理在办箱-分阶段更新接气报告信息")]
        [WebInvoke(Method = "POST", UriTemplate = "ReceiveGasManage/{userID}/UpdatePrjReceiveGas")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjReceiveGas(string userID, ProjectReceiveGasTask pb);

        /// <summary>
        /// 根据projectId,stage(接气/送气),caseStatus(是否办结)查询工程接气列表（分页）
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="stage"></param>
        /// <param name="planStartDateFrom"></param>
        /// <param name="planStartDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <returns></returns>
        [Description("接送气查询-获取工程接气分页列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReceiveGasManage/{userID}/GetLatestPrjReceiveGasInfoWithPaging?stage={stage}&projectID={projectID}&planStartDateFrom={planStartDateFrom}&planStartDateTo={planStartDateTo}&caseStatus={caseStatus}&CaseNO={CaseNO}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectReceiveGasTask> GetLatestPrjReceiveGasInfoWithPaging(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据单位名称获得具体的人员信息
        /// </summary>
        /// <param name="departName">单位名称</param>
        /// <returns></returns>
        [Description("接气入口-获得具体单位人员")]
        [OperationContract]
        [WebInvoke(Method = "GET",
             UriTemplate = "ReceiveGasManage/{userID}/GetDepartUsers?departName={departName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<User> GetDepartUsers(string userID, string departName);

        /// <summary>
        /// 得到发起工程的单位树
        /// 获得发起单位的兄弟单位树
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <returns></returns>
        [Description("接气入口-获得工程发起单位的同级单位")]
        [OperationContract]
        [WebInvoke(Method = "GET",UriTemplate = "ReceiveGasManage/{userID}/GetScdDeptsByProjectID?projectID={projectID}&topRoleName={topRoleName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<Option> GetScdDeptsByProjectID(string userID, string projectID,string topRoleName);
        #endregion

        #region 送气管理入口
        /// <summary>
        /// 新增送气申请
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("送气管理入口-新增送气报告")]
        [WebInvoke(Method = "POST", UriTemplate = "ReceiveGasManage/{userID}/InsertPrjSendGas")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjSendGas(string userID, ProjectTransportGasTask pb);
        /// <summary>
        /// 新增送气申请开启工作流
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("送气管理入口-创建送气报告工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReceiveGasManage/{userID}/CreatePrjSendGasFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjSendGasFlow(string userID, ProjectTransportGasTask pb);

        /// <summary>
        /// 更新送气报告信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("送气管理在办箱-分阶段更新送气报告信息")]
        [WebInvoke(Method = "POST", UriTemplate = "ReceiveGasManage/{userID}/UpdatePrjSendGas")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjSendGas(string userID, ProjectTransportGasTask pb);

        /// <summary>
        /// 根据projectId,stage(接气/送气),caseStatus(是否办结)查询工程送气列表（分页）
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="stage"></param>
        /// <param name="planStartDateFrom"></param>
        /// <param name="planStartDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <returns></returns>
        [Description("送气查询-获取工程送气分页列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReceiveGasManage/{userID}/GetLatestPrjSendGasInfoWithPaging?stage={stage}&projectID={projectID}&planStartDateFrom={planStartDateFrom}&planStartDateTo={planStartDateTo}&caseStatus={caseStatus}&CaseNO={CaseNO}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectTransportGasTask> GetLatestPrjSendGasInfoWithPaging(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 接送气查询
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="changeType"></param>
        /// <returns></returns>
        [Description("接送气管理-项目查询接送气")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReceiveGasManage/{userID}/GetProjectGasDetails?projectID={projectID}&changeType={changeType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ReportQueryModel> GetProjectGasDetails(string userID, string projectID, string changeType);
        #endregion
        #endregion

        #region 部落通讯

        /// <summary>
        /// 获取会议管理分业的列表
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Sender"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("会议管理分业列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetAllMeetingMsg?UserName={UserName}&Sender={Sender}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dataFrom={dataFrom}&dataTo={dataTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<MeetingManage> GetAllMeetingMsg(string UserName, string Sender, string pageSize, string pageIndex, string sortFields, string direction, string dataFrom, string dataTo);



        /// <summary>
        /// 添加会议信息
        /// </summary>
        /// <param name="pbList"></param>
        /// <returns></returns>
        [Description("增加会议信息")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CommonManage/AddMeetingMsg")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status AddMeetingMsg(List<MeetingManage> pbList);
        /// <summary>
        /// 保存会议上传附件信息
        /// </summary>
        /// <param name="fileInfos"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("保存会议上传附件信息")]
        [WebInvoke(Method = "POST", UriTemplate = "CommonManage/SaveMeetingAttachmentInfo")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status SaveMeetingAttachmentInfo(List<Attachment> fileInfos);
        /// <summary>
        /// 根据GUID返回会议相关的附件信息列表
        /// </summary>
        /// <param name="GUID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetMeetingAttachmentByGUID?GUID={GUID}")]
        [Description("根据GUID获取某一会议下的附件列表")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<Attachment> GetMeetingAttachmentByGUID(string GUID);
        /// <summary>
        /// 根据GUID返回专题报告相关的附件信息列表
        /// </summary>
        /// <param name="GUID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetReportAttachmentByGUID?GUID={GUID}")]
        [Description("根据GUID获取某一专题报告下的附件列表")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<Attachment> GetReportAttachmentByGUID(string GUID);

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/MeetingAttachmentDel?ID={ID}")]
        [Description("根据附件ID删除会议附件")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> DeleteMeetingAttachmentInfo(string ID);

        /// <summary>
        /// 获取登录用户的黑名单列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="name"></param>
        /// <param name="dept"></param>
        /// <returns></returns>
        [Description("黑名单列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetAllPerson?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&name={name}&dept={dept}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<BlackListModel> GetAllPerson(string pageSize, string pageIndex, string sortFields, string direction, string name, string dept);
        /// <summary>
        /// 拉入黑名单
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("拉入黑名单")]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/DeFriend?userID={userID}&remark={remark}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        int DeFriend(string userID, string remark);

        /// <summary>
        /// 获取专题报告管理分业的列表
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Sender"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("专题报告分业列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetAllReportMsg?UserName={UserName}&Sender={Sender}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dataFrom={dataFrom}&dataTo={dataTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<SpecialReport> GetAllReportMsg(string UserName, string Sender, string pageSize, string pageIndex, string sortFields, string direction, string dataFrom, string dataTo);



        /// <summary>
        /// 添加专题报告信息
        /// </summary>
        /// <param name="srList"></param>
        /// <returns></returns>
        [Description("增加专题报告信息")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CommonManage/AddReportMsg")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status AddReportMsg(List<SpecialReport> srList);
        /// <summary>
        /// 获取即时消息管理分业的列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("及时消息分业列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetAllTimelyMsg?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<TimelyMsg> GetAllTimelyMsg(string userID, string pageSize, string pageIndex, string sortFields, string direction);
        /// <summary>
        /// 删除即时消息
        /// </summary>
        /// <param name="TimelyMsgID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/DeleteTimelyMsg?TimelyMsgID={TimelyMsgID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        int DeleteTimelyMsg(string TimelyMsgID);
        /// <summary>
        /// 一键删除即时消息
        /// </summary>
        /// <returns></returns>
        [Description("一键删除即时消息")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CommonManage/oneKeyDelete")]
        [CityOperationInterceptor(InterceptionType.Both)]
        int oneKeyDelete(List<TimelyMsg> TimelyMsgList);
        /// <summary>
        /// 阅读多条消息
        /// </summary>
        /// <returns></returns>
        [Description("阅读消息")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CommonManage/changeReMark")]
        [CityOperationInterceptor(InterceptionType.Both)]
        int changeReMark(List<TimelyMsg> timelyMsg);
        /// <summary>
        /// 预验收报告
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        [Description("预验收报告")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/PreAcceptanceReport?ProjectID={ProjectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<PreAcceptanceReport> PreAcceptanceReport(int ProjectID);
        /// <summary>
        /// 案卷流转过程
        /// </summary>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        [Description("ProjectCaseProcedure")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/ProjectCaseProcedure?CaseNO={CaseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseProcedure> ProjectCaseProcedure(string CaseNO);
        /// <summary>
        /// 获取工程附件
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        [Description("获取工程附件")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetFileInfoByRrojectId?ProjectID={ProjectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<Attachment> GetFileInfoByRrojectId(int ProjectID);
        /// <summary>
        /// 会议管理-吊起
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("获取所有的工程")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetAllProjectMsg?userID={userID}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllProjectMsg(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType,
             string approvalMan, string dateFrom, string dateTo);
        /// <summary>
        /// 一键打印
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        [Description("一键打印")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/OneKeyPrint?ProjectID={ProjectID}&flag={flag}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> OneKeyPrint(int ProjectID, string flag);
        /// <summary>
        /// 领导关注
        /// </summary>
        /// <param name="listInfo"></param>
        /// <returns></returns>
        [Description("领导关注数据插入")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LeaderFocus/LeaderFocusProjectInfo")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> LeaderFocusProjectInfo(ProjectCaseInfo listInfo);
        /// <summary>
        /// The POST body is deserialized into one ProjectCaseInfo. This is the same entity type
        /// that LeaderFocusProjectInfo accepts on the neighbouring LeaderFocus route. The int that
        /// comes back is passed straight to the caller with no Results or Status wrapper, so its
        /// meaning is set only by the implementing class. No userID appears in the template, so any
        /// user identity has to travel inside the posted object.
        /// </summary>
        [Description("领导是否关注")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LeaderFocus/changeFocusState")]
        [CityOperationInterceptor(InterceptionType.Both)]
        int changeFocusState(ProjectCaseInfo leaderFocus);
        /// <summary>
        /// 领导关注角色过滤
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [Description("领导角色过滤")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LeaderFocus/roleFilter?userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> roleFilter(string userID);

        /// <summary>
        /// 领导关注部门过滤
        /// </summary>
        /// <param name="deptID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LeaderFocus/GetAllPartmentUsers?deptID={deptID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<LeaderFocus> GetAllPartmentUsers(string deptID, string pageSize, string pageIndex, string sortFields, string direction);
        #endregion

        #region 稽查管理（QualityInspect）

        /// <summary>
        /// GetReportedProjects2
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("获取上报过稽查日志或监理日志或巡检日志的工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QualityInspect/{userID}/ReportedProjects2?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetQualityInspectProjectList2(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);


        /// <summary>
        /// 获取工程的事件和日志的信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="logType"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("获取当前用户对某一工程稽查、监理或巡查的所有日志记录")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QualityInspect/{userID}/GetDifferentLogData2?projectID={projectID}&logType={logType}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<EventAndLogModel> GetDifferentLogData2(string userID, string projectID, string logType, string pageSize, string pageIndex, string sortFields, string direction);


        /// <summary>
        /// 获取稽查和报验的次数
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("获取当前用户的稽查（或监理、巡查）次数与报验次数")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QualityInspect/{userID}/GetProportionNum2?projectID={projectID}&logType={logType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> GetProportionNum2(string userID, string projectID, string logType);

        /// <summary>
        /// 保存满足保存条件的日志记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="logID"></param>
        /// <param name="auditLog"></param>
        /// <param name="btnType"></param>
        /// <returns></returns>
        [Description("保存确认后的日志记录")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QualityInspect/{userID}/ConfirmLogStoring?logID={logID}&auditLog={auditLog}&btnType={btnType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status ConfirmLogStoring(string userID, string logID, string auditLog, string btnType);
        /// <summary>
        /// 费用录入
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Description("辅助费用录入")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CommonManage/SupCost")]
        [CityOperationInterceptor(InterceptionType.Both)]
        int SupCost(SupCostModel model);

        /// <summary>
        /// 费用列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("辅助费用列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetProSupCost?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&projectID={projectID}&userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<SupCostModel> GetProSupCost(string pageSize, string pageIndex, string sortFields, string direction, string projectID,string userID);

        /// <summary>
        /// 费用统计
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("统计辅助费用列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/CountProSupCost?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<SupCostModel> CountProSupCost(string projectID);
        /// <summary>
        /// 费用维护
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Description("辅助费用修改")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CommonManage/UpdateSupCost")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status UpdateSupCost(SupCostModel model);

        /// <summary>
        /// 费用录入专用
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userRole"></param>
        /// <returns></returns>
        [Description("辅助费用获取所有的工程")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonManage/GetAllProjectMsg2?userID={userID}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&userRole={userRole}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllProjectMsg2(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string userRole);

        /// <summary>
        /// GetReportedProjects
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description("获取上报过稽查日志或监理日志或巡检日志的工程列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QualityInspect/{userID}/GetReportedProjects?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<EventReportCheckModel> GetReportedProjects(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);


        /// <summary>
        /// 导出上报事件列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [Description("导出上报事件")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QualityInspect/{userID}/export")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<string> export(string userID);
        /// <summary>
        /// 增加上报信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [Description("增加事件上报")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "QualityInspect/{userID}/addEventReport")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> addEventReport(string userID, EventReportCheckModel model);
        #endregion


        #region 超时工程
        /// <summary>
        /// 获取任务查询信息（分页）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GasPipe/{userID}/OverTimeTask?isQueryNodes={isQueryNodes}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}&projectState={projectState}&caseState={caseState}&activeName={activeName}&overtime={overtime}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectTaskInfo> OverTimeTask(string userID, string isQueryNodes, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string caseState, string activeName,string overtime);




        /// <summary>
        /// 关闭工程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="idArr">工程ID数组</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GasPipe/{userID}/closeProject")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> closeProject(string userID, List<string> idArr);
        #endregion
        #region 预验综验管理

        #region 工程预验收管理入口
        /// <summary>
        /// 获取具有工程预验收查询权限的用户所能看到的工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PreAcceptManage/{userID}/GetAllPreAcceptProject?isQueryTask={isQueryTask}&taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [Description("工程预验收查询-获取已完成施工二级分派工程列表")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllPreAcceptProject(string userID, string isQueryTask, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 新增工程预验收信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程预验收入口-新增预验收信息")]
        [WebInvoke(Method = "POST", UriTemplate = "PreAcceptManage/{userID}/InsertPrjPreAccept")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjPreAccept(string userID, ProjectPreacceptance pb);

        /// <summary>
        /// 新增工程预验多个项目记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pbList"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程预验收入口-预验多个项目内容填写")]
        [WebInvoke(Method = "POST", UriTemplate = "PreAcceptManage/{userID}/InsertPrjPreAcceptRecords")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjPreAcceptRecords(string userID, List<ProjectPreacceptanceRecord> pbList);

        /// <summary>
        /// 创建工程预验收工作流
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("工程预验收入口-创建预验收工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PreAcceptManage/{userID}/CreatePrjPreAcceptFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjPreAcceptFlow(string userID, ProjectPreacceptance pb);

        /// <summary>
        /// 更新工程预验收信息
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程预验收在办箱-分阶段更新预验收信息")]
        [WebInvoke(Method = "POST", UriTemplate = "PreAcceptManage/{userID}/UpdatePrjPreAccept")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjPreAccept(string userID, ProjectPreacceptance pb);

        /// <summary>
        /// 根据案件编号、工程ID、阶段查询工程预验收信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="stage"></param>
        /// <param name="projectID"></param>
        /// <param name="planStartDateFrom"></param>
        /// <param name="planStartDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("工程预验收查询-获取工程预验收分页列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PreAcceptManage/{userID}/GetLatestPrjPreAcceptInfoWithPaging?stage={stage}&projectID={projectID}&planStartDateFrom={planStartDateFrom}&planStartDateTo={planStartDateTo}&caseStatus={caseStatus}&CaseNO={CaseNO}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectPreacceptance> GetLatestPrjPreAcceptInfoWithPaging(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据案件编号、工程ID查询工程预验收子项记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [Description("工程预验收在办箱-获取预验项目信息")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PreAcceptManage/{userID}/GetLatestPrjPreAcceptRecordInfo?caseNO={caseNO}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectPreacceptanceRecord> GetLatestPrjPreAcceptRecordInfo(string userID, string caseNO, string projectID);

        /// <summary>
        /// 添加预验项目
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("工程预验收在办箱-新增预验项目记录")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PreAcceptManage/{userID}/AddPrjPreAcceptRecord")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> AddPrjPreAcceptRecord(string userID, ProjectPreacceptanceRecord pb);

        /// <summary>
        /// 删除预验项目
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("工程预验收在办箱-删除预验项目记录")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PreAcceptManage/{userID}/DeletePrjPreAcceptRecord")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> DeletePrjPreAcceptRecord(string userID, ProjectPreacceptanceRecord pb);

        /// <summary>
        /// 工程预验收和综验收管理-项目查询预验收和综验信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="changeType"></param>
        /// <returns></returns>
        [Description("预验综验管理-项目查询预验和综验任务")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PreAcceptManage/{userID}/GetProjectAcceptDetails?projectID={projectID}&changeType={changeType}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ReportQueryModel> GetProjectAcceptDetails(string userID, string projectID, string changeType);
        #endregion
        #endregion

        #region 部分预验综验管理
        #region 部分预验综验管理入口
        /// <summary>
        /// 获取部分预验合格的工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PartAcceptManage/{userID}/GetPartAcceptanceProject?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [Description("获取部分综验的工程--部分预验合格的工程")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetPartAcceptanceProject(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 工程部分预验收和综验收管理-项目查询预验收和综验信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="stage"></param>
        /// <param name="projectID"></param>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        [Description("部分预验综验管理-项目查询部分预验和部分综验任务")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PartPreAcceptManage/{userID}/GetProjectPartAcceptDetails?stage={stage}&projectID={projectID}&CaseNO={CaseNO}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<PartPreAcceptanceModel> GetProjectPartAcceptDetails(string userID, string stage, string projectID, string CaseNO);


        /// <summary>
        /// 新增部分预验任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        [Description("新增部分预验任务")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PartPreAcceptManage/{userID}/savePartAcceptDetails")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> savePartAcceptDetails(string userID, PartPreAcceptanceModel list);

        /// <summary>
        /// 创建工程部分预验收工作流
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("工程部分预验收入口-创建部分预验收工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PartPreAcceptManage/{userID}/CreatePrjPartPreAcceptFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreatePrjPartPreAcceptFlow(string userID, PartPreAcceptanceModel pb);


        #endregion
        #endregion



        #region 综验管理
        #region 工程综验管理入口
        /// <summary>
        /// 获取未完成综验的工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AcceptManage/{userID}/GetAllAcceptProject?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [Description("工程综验入口-获取未完成综验工程列表")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllAcceptProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);


        /// <summary>
        /// 获取所有综验工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AcceptManage/{userID}/GetAllAcceptTaskProject?taskName={taskName}&projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [Description("工程综验查询-获取所有综验工程列表")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectCaseInfo> GetAllAcceptTaskProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);

        /// <summary>
        /// 批量创建工程综验收工作流
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [Description("工程综验收入口-批量创建工程综验收工作流返回工作流编号")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AcceptManage/{userID}/CreateAcceptFlow")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> CreateAcceptFlow(string userID, ProjectAcceptance pb);

        /// <summary>
        /// 更新工程综验收信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程综验收入口-更新综验信息")]
        [WebInvoke(Method = "POST", UriTemplate = "AcceptManage/{userID}/UpdatePrjAccept")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjAccept(string userID, ProjectAcceptance pb);

        /// <summary>
        /// 新增工程综验收信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程综验收入口-新增综验信息")]
        [WebInvoke(Method = "POST", UriTemplate = "AcceptManage/{userID}/InsertPrjAccept")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjAccept(string userID, ProjectAcceptance pb);


        /// <summary>
        /// 添加验收反馈
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程综验收在办箱-新增工程综验回填反馈信息")]
        [WebInvoke(Method = "POST", UriTemplate = "AcceptManage/{userID}/InsertPrjAcceptFeedback")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> InsertPrjAcceptFeedback(string userID, ProjectAcceptanceFeedback pb);
        /// <summary>
        /// 修改验收反馈
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程综验收在办箱-修改工程综验回填反馈信息")]
        [WebInvoke(Method = "POST", UriTemplate = "AcceptManage/{userID}/UpdatePrjAcceptFeedback")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjAcceptFeedback(string userID, ProjectAcceptanceFeedback pb);

        /// <summary>
        /// 添加验收反馈（综合验收报告）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("工程综验收在办箱-填写工程竣工验收报告")]
        [WebInvoke(Method = "POST", UriTemplate = "AcceptManage/{userID}/UpdatePrjAcceptReport")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> UpdatePrjAcceptReport(string userID, ProjectAcceptanceDetail pb);
        #endregion

        #region 工程综验查看入口
        /// <summary>
        /// 根据案件编号、工程ID查询工程综验反馈信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="isSuper"></param>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <param name="participantUserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AcceptManage/{userID}/GetLatestPrjAcceptFeedbackInfo?isSuper={isSuper}&caseNO={caseNO}&projectID={projectID}&participantUserID={participantUserID}")]
        [Description("工程综验收在办箱-工程综验反馈信息")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectAcceptanceFeedback> GetLatestPrjAcceptFeedbackInfo(string userID, string isSuper, string caseNO, string projectID, string participantUserID);

        /// <summary>
        /// 根据案件编号、工程ID、阶段查询工程综合验收信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="stage"></param>
        /// <param name="projectID"></param>
        /// <param name="planStartDateFrom"></param>
        /// <param name="planStartDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AcceptManage/{userID}/GetLatestPrjAcceptInfoWithPaging?stage={stage}&projectID={projectID}&planStartDateFrom={planStartDateFrom}&planStartDateTo={planStartDateTo}&caseStatus={caseStatus}&CaseNO={CaseNO}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [Description("工程综验收查询-获取工程综验收分页列表")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ProjectAcceptance> GetLatestPrjAcceptInfoWithPaging(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction);

        #endregion

        #endregion

        #region 旧管网删除管理

         /// <summary>
         /// 获取有通气状态变更的接送气任务列表
         /// </summary>
         /// <param name="userID"></param>
         /// <param name="pageSize"></param>
         /// <param name="pageIndex"></param>
         /// <param name="sortFields"></param>
         /// <param name="direction"></param>
         /// <returns></returns>
        [Description("通气状态变更-获取有通气状态变更的接送气任务列表")]
        [OperationContract]
        [WebInvoke(Method = "GET",UriTemplate = "GasStateChange/{userID}/GasChangeTasks?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<GasStateChangeModel> GetGasStateChangeTaskList(string userID,string projectName,string easCode,string pageSize,string pageIndex,string sortFields,string direction,string useGasType,string approvalMan,string dateFrom,string dateTo);


        /// <summary>
        /// 获取有旧管网删除的接送气任务列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("旧管网删除-获取有旧管网删除的接送气任务列表")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "OldPipeDelete/{userID}/OldPipeDeleteTasks?projectName={projectName}&easCode={easCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&useGasType={useGasType}&approvalMan={approvalMan}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<OldPipeDeleteModel> GetOldPipeDeleteTaskList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo);


        /// <summary>
        /// 旧管网删除-保存反馈
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="caseNO"></param>
        /// <param name="taskCode"></param>
        /// <param name="feedbackType"></param>
        /// <param name="saveType"></param>
        /// <param name="isOldPipeDel"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("旧管网删除-保存旧管网删除后的反馈内容")]
        [WebInvoke(Method = "GET", UriTemplate = "OldPipeDelete/{userID}/SaveOldPipeDelFeedback?projectID={projectID}&caseNO={caseNO}&taskCode={taskCode}&feedbackType={feedbackType}&saveType={saveType}&isOldPipeDel={isOldPipeDel}&description={description}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status SaveOldPipeDelFeedback(string userID, string projectID, string caseNO, string taskCode, string feedbackType, string saveType, string isOldPipeDel, string description);

        /// <summary>
        /// 旧管网删除-得到当前任务下保存的旧管网删除反馈信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="feedbackType"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("旧管网删除-得到当前任务下保存的旧管网删除反馈信息")]
        [WebInvoke(Method = "GET", UriTemplate = "OldPipeDelete/{userID}/GetStoredFeedback?feedbackType={feedbackType}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        OldPipeDelFeedbackModel GetStoredFeedback(string userID, string feedbackType, string projectID);

        #endregion
        #region 主界面相关功能接口

        #region 在办事项数量提醒
        /// <summary>
        /// 工作空间的数量提醒
        /// </summary>
        /// <param name="menus"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("在办事项的数字提醒")]
        [WebInvoke(Method = "POST", UriTemplate = "MainPage/DoingNum")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<MenuParams> GetMainPageDoingActionNum(List<MenuParams> menus);
        #endregion

        #region 根据userID获取相应信息

        /// <summary>
        /// 根据ID获取某人未读（分页）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [Description("获取某人未读短消息(分页)")]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UsersUnReadMsg?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<ShortMessage> GetUsersUnReadMessages(string userID,string pageSize,string pageIndex,string sortFields,string direction); 

        #endregion
        #endregion

        #region 工程综验-回填验收意见超时任务

            /// <summary>
            /// 工程综验回填截止时间超时时间检查
            /// </summary>
            /// <param name="caseinfo">caseinfo</param>
            /// <returns>results</returns>
        [Description("工程综验-回填验收意见超时任务")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AcceptManage/{userID}/FillTaskTimer")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<int> FillTaskTimer(string userID, ProjectTimerInfo caseinfo);

        #endregion

            #region 跳转到考勤页面

            /// <summary>
            /// 跳转到考勤页面
            /// </summary>
            /// <returns>string</returns>
            [Description("工程综验-回填验收意见超时任务")]
            [OperationContract]
            [WebInvoke(Method = "GET", UriTemplate = "AcceptManage/ServiceTest?test={test}")]
            [CityOperationInterceptor(InterceptionType.Both)]
            string ServiceTest(string test);

            #endregion

        #region 考勤管理

        /// <summary>
        /// 考勤管理
        /// </summary>
        /// <returns></returns>
        [Description("考勤管理")]
        [OperationContract]
        [WebInvoke(Method = "GET",UriTemplate = "AcceptManage/UserManagerEdit")]
        [CityOperationInterceptor(InterceptionType.Both)]
        string UserManagerEdit();

        #endregion

        #region 获取某人下级人员的人员树(ListBox中使用)

        /// <summary>
        /// 获取下级人员树
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
         UriTemplate = "GetMenTreeByUserID?userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Results<string> GetMenTreeByUserID(string userID);

        #endregion

        #region K2数据调用
        /// <summary>
        /// This POST shares the path PostEmergencyData with the GET operation below. WCF dispatch
        /// tells the two apart by HTTP method, so each request reaches only one of them. The method
        /// names must still differ, because operation names in a contract have to be unique. The
        /// Stream parameter means the raw POST body is passed through undeserialized, and the
        /// implementation must parse it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "PostEmergencyData")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status PostEmergencyDataPost(Stream stream);

        /// <summary>
        /// This GET handles the same path as PostEmergencyDataPost, but it carries its five values
        /// in the query string instead of a body. All five are strings, and any that a request
        /// leaves out arrive as null. Values containing reserved URL characters must be
        /// percent-encoded by the caller, and WCF decodes them before binding. The result is the
        /// same Status type the POST form returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "PostEmergencyData?param={param}&UserID={UserID}&reporter={reporter}&Opinion={Opinion}&Undertakeman={Undertakeman}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        Status PostEmergencyData(string param, string UserID, string reporter, string Opinion, string Undertakeman); 
        #endregion
    }

}
