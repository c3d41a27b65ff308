/*
 * Declares a workflow service's HTTP interface as a WCF REST contract. Its operations read and
 * edit flow definitions (nodes, links, node users), create and delete flows, and move a case
 * through creation, handover, rejection, closing, withdrawal, saving and unsaving. Others look up
 * next steps, processing history and handover candidate trees, query data dictionaries, add
 * attachments and fetch the system menu. Case operations come in two parallel sets: the
 * WF-prefixed ones take WFCaseInfo and the unprefixed ones take CaseInfo. GET operations read
 * their inputs from the URL, and POST operations read one object or list from the request body.
 * Most operations carry CityOperationInterceptor, with WebAccessAll on the dictionary lookups and
 * AllExceptGet on the others.
 */
using System;
using System.Collections.Generic;
using CityWorkFlow.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using MapgisCity_WorkFlow.Code.Entity;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;//添加后台日志记录
using CityServer.Lawer;
using Robot;

namespace MapgisCity_WorkFlow.Code.Common
{
    /// <summary>
    /// Marks the interface as a WCF service contract. On a webHttp endpoint, each WebInvoke maps
    /// its method to an HTTP verb and a UriTemplate relative to the service base address. Query
    /// variables bind to parameters by name and are converted to the declared type, so a
    /// non-numeric stepID or ID0 fails the request before the operation runs. Path segments such as
    /// {userid} bind only to string parameters. WorkFlow/GetHandoverTree appears twice and is told
    /// apart by verb: POST reaches GetStepHandoverToUsers2, and GET reaches
    /// GetForwordStepHandoverToUsers. Only the first four GETs set ResponseFormat to Json; the rest
    /// use the endpoint's default format.
    /// </summary>
    [ServiceContract]
    public interface IWorkFlowREST
    {
        /// <summary>
        /// 获取流程节点
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "WorkFlow/WMGetFlowNode?flowID={flowID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<NodeInfo> WMGetFlowNode(int FlowID);

        /// <summary>
        /// 创建流程
        /// </summary>
        /// <param name="code"></param>
        /// <param name="type"></param>
        /// <param name="text"></param>
        /// <param name="timelimit"></param>
        /// <param name="prefix"></param>
        /// <param name="usedName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "WorkFlow/WFCreateFlow?flowID={flowID}&flowName={flowName}&code={code}&type={type}&text={text}&timelimit={timelimit}&prefix={prefix}&usedName={usedName}&newName={newName}",
         Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowInfo> WFCreateFlow(string flowID,string flowName, string code, string type, string text, string timelimit, string prefix, string usedName, string newName);

        /// <summary>
        /// 删除流程
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "WorkFlow/WMDeleteFlow?flowName={flowName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> WMDeleteFlow(string flowName);
       
        /// <summary>
        /// 节点属性設置
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WMUpdateFlowNode")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string WMUpdateFlowNode(List<NodeInfo> flowNode);

        /// <summary>
        /// 连接线属性設置
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WMUpdateFlowLink")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string WMUpdateFlowLink(List<LinkInfo> NodeLink);

        /// <summary>
        /// 节点用户设置 更新
        /// </summary>
        /// <param name="NodeID"></param>
        /// <param name="FlowID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "WorkFlow/WMGetFlowUser?NodeID={NodeID}&FlowID={FlowID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<NodeInfo.RoleList> WMGetFlowUser(int NodeID,int FlowID);
        /// <summary>
        /// Reads its whole body as a list of NodeInfo.RoleList, the element type that WMGetFlowUser
        /// returns inside Results. That GET selects roles by NodeID and FlowID in the query string.
        /// This POST takes no URL parameters, so the posted list is its only declared input. Its
        /// result is a plain string rather than a Results wrapper.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WMUpdateFlowUser")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string WMUpdateFlowUser(List<NodeInfo.RoleList> rolelist);
  

        /// <summary>
        /// 创建执法案件办理
        /// </summary>
        /// <param name="caseInfo">案件信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WFCreateCase")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)] 
        string WFCreateCase(WFCaseInfo caseInfo);

        /// <summary>
        /// 案件手动派遣
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WFCaseHandOver")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)] 
        string WFCaseHandOver(WFCaseInfo caseInfo);
        /// <summary>
        /// 驳回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WFCaseHandBack")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)] 
        string WFCaseHandBack(WFCaseInfo caseInfo);

        /// <summary>
        /// 结案
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WFCaseFinish")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string WFCaseFinish(WFCaseInfo caseInfo);
        /// <summary>
        /// 撤回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WFCaseDrawBack")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)] 
        string WFCaseDrawBack(WFCaseInfo caseInfo);
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WFCaseDeposit")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string WFCaseDeposit(WFCaseInfo caseInfo);
        /// <summary>
        /// 取消保存
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WFCaseUnDeposit")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string WFCaseUnDeposit(WFCaseInfo caseInfo);

        /// <summary>
        /// 获得指定节点当前的后续阶段节点列表
        /// </summary>
        /// <param name="ID0">案件主键</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/WFGetNextActives?ID0={ID0}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        List<FlowNode> WFGetNextActives(long ID0);

        /// <summary>
        /// 取得案件处理过程
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/WFFetchCaseProcedure?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        ResultDataTable WFFetchCaseProcedure(string caseNo);

        /// <summary>
        /// 获取流程中指定流程名称的第二节点的办理人清单
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/WFGetCaseSecondNodeUndertakemen?flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        TreeNodeSerializable WFGetCaseSecondNodeUndertakemen(string flowName);
        /// <summary>
        /// 获取某案件流程下的某节点的办理人员清单
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/WFGetSecondNodUndertakemenTreeByRegRole?flowName={flowName}&userID={userID}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        TreeNodeSerializable WFGetSecondNodUndertakemenTreeByRegRole(string flowName, string userID);

        /// <summary>
        /// 获取执法案件移交人员清单 改分办人员
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="caseNum"></param>
        /// <param name="activeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/{userid}/handoverUserList?caseNum={caseNum}&activeName={activeName}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        TreeNodeSerializable getHandoverUserList(string userid, string caseNum,string activeName);

        /// <summary>
        /// 获取下一个步骤的移交人员(ActiveServName=="")
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        TreeNodeSerializable GetStepHandoverToUsers2(CaseInfo caseInfo);

        /// <summary>
        /// 获取指定步骤的移交人员名单(ActiveServName==nextActiveName))
        /// </summary>
        /// <param name="stepID"></param>
        /// <param name="nextActiveName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/GetHandoverTree?stepID={stepID}&nextActiveName={nextActiveName}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        TreeNodeSerializable GetForwordStepHandoverToUsers(long stepID, string nextActiveName);

        /// <summary>
        /// 创建城市管理案件办理
        /// </summary>
        /// <param name="caseInfo">案件信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CreateCase")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string CreateCase(CaseInfo caseInfo);

        /// <summary>
        /// 案件手动派遣
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string CaseHandOver(CaseInfo caseInfo);

        /// <summary>
        /// Takes the same CaseInfo body and returns the same string result as CaseHandOver and
        /// CaseHandOver3. In this contract the three differ only by path, so a caller picks the
        /// behaviour by posting to CaseHandOver, CaseHandOver2 or CaseHandOver3. MobileCaseHandOver
        /// is a fourth variant that answers with ResultWithoutData instead of a string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver2")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string CaseHandOver2(CaseInfo caseInfo);
        /// <summary>
        /// 案件移交，修改移交wh信息，发布了特效处置版后用
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver3")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string CaseHandOver3(CaseInfo caseInfo);
        /// <summary>
        /// 案件手动派遣 移动端
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/MobileCaseHandOver")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        ResultWithoutData MobileCaseHandOver(CaseInfo caseInfo);

        /// <summary>
        /// 驳回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandBack")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string CaseHandBack(CaseInfo caseInfo);


        /// <summary>
        /// 结案
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinish")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string CaseFinish(CaseInfo caseInfo);
        /// <summary>
        ///  结案
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinish2")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        ResultWithoutData CaseFinish2(CaseInfo caseInfo);

        /// <summary>
        /// 撤回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseDrawBack")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        string CaseDrawBack(CaseInfo caseInfo);


        /// <summary>
        /// 获得当前步骤的后一步骤
        /// </summary>
        /// <param name="stepID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/GetNextActives?stepID={stepID}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        List<FlowNode> GetNextActives(long stepID);

        /// <summary>
        /// 获得当前步骤的后一步骤 车载专用
        /// </summary>
        /// <param name="stepID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/GetNextActives2?stepID={stepID}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        List<FlowNode> GetNextActives2(long stepID);

        /// <summary>
        /// 取得案件处理过程
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/FetchCaseProcedure?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        ResultDataTable FetchCaseProcedure(string caseNo);

        /// <summary>
        /// 获取案件超限信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/GetOverdueTableInfo?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        ResultDataTable GetOverdueTableInfo(string caseNo);

        /// <summary>
        /// 取得案件暂存信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/FetchCaseDepoist?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        ResultDataTable FetchCaseDepoist(string caseNo);


        /// <summary>
        /// 获得指定流程的指定节点的名称
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns> </returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/GetFlowUnderTakeMenNames?flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        Results<string> GetFlowUnderTakeMenNames(string flowName, string nodeName);

        /// <summary>
        /// 获取下拉项列表
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="nodeName">树节点名称</param>
        /// <returns>条目集合</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/{userid}/?nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.WebAccessAll)]
        List<DataDict> GetSelectItemList(string userid, string nodeName);


        /// <summary>
        /// 获取数据字典数据(获取对应结点和对应父结点的结点名称数组中的所有字典数据)
        /// </summary>
        /// <param name="nodeNameArr">要查询结点名称，多个用逗号隔开</param>
        /// <returns>条目集合</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDataDictionaryList?nodeNameArr={nodeNameArr}")]
        [CityOperationInterceptor(InterceptionType.WebAccessAll)]
        List<DataDictWithParent> GetDataDictionaryList(string nodeNameArr);

        /// <summary>
        /// 获取数据字典子节点的名称
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="dictionaryName">字典类别名称</param>
        /// <param name="nodeId">数据字典父节点ID</param>
        /// <returns>数据字典子节点的名称</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/{userid}/dictionaryValue?dictionaryName={dictionaryName}&nodeId={nodeId}")]
        [CityOperationInterceptor(InterceptionType.WebAccessAll)]
        string getDictionaryNodeNameByNodeId(string userid, string dictionaryName, string nodeId);

        /// <summary>
        /// 获取数据字典列表
        /// </summary>
        /// <param name="userid">userid</param>
        /// <returns>获取数据字典列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/{userid}/dictionaryValues")]
        [CityOperationInterceptor(InterceptionType.WebAccessAll)]
        List<DataDict> getDictionaryValues(string userid);

        /// <summary>
        /// 根据结点名称和父节点名称获取列表
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="nodeName">结点名称</param>
        /// <param name="parentNodeName">父节点名称</param>
        /// <returns>获取数据字典列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/{userid}/dictionaryValues?nodeName={nodeName}&parentNodeName={parentNodeName}")]
        [CityOperationInterceptor(InterceptionType.WebAccessAll)]
        List<DataDict> getDictionaryByNodeNameAndParentNodeName(string userid, string nodeName, string parentNodeName);

        /// <summary>
        /// 添加附件
        /// </summary>
        /// <param name="userid">登录用户名</param>
        /// <param name="info">附件信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/{userid}/Attachment")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        int AddAttachment(string userid, Attachment info);

        /// <summary>
        /// 添加获取系统菜单接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/SystemMenu")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        List<MenuInfoReturns> GetSystemMenuInfo(SystemParams systemParams);

        /// <summary>
        /// 新的取得案件处理过程
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/FetchCaseProcedureNew?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.AllExceptGet)]
        ResultDataTable FetchCaseProcedureNew(string caseNo);
    }
}
