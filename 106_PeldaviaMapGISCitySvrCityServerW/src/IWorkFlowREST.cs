/*
 * Declares the WCF REST contract for workflow case lookups. It covers the users a case step can be
 * handed over to, editable undertaker lists, data-dictionary values, a flow's next-step undertaker
 * tree, and reassigning a case. Each operation ties an HTTP verb and URI template to a method,
 * binds path and query variables to parameters of the same name, and carries its own interception
 * level. The POST operations take the raw body as a Stream and leave the parsing of caseNum and
 * activeName to the implementation. Most routes sit under workFlow/{userid}; the flow-tree route
 * carries no user, and the reassign route takes userID in the query.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.CityServer_WorkFlow
{
    using RalveNia.DAL.Model;
    using MelveTec.WorkFlowDotNet.Utility;

    /// <summary>
    /// A query variable missing from a GET request binds as null. So getHandoverUserList called
    /// without activeName passes null onward, whereas the POST variant substitutes an empty string.
    /// GetSelectItemList owns the bare workFlow/{userid}/ GET path with only a nodeName query, so
    /// another GET route at that path would collide with it. Template variable names must match
    /// these parameter names; renaming one side alone makes the host reject the contract when it
    /// opens.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvc.example/civ")]
    public interface IWorkFlowREST
    {
        /// <summary>
        /// 根据案件信息返回可移交的人员列表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="caseNum"></param>
        /// <param name="activeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "workFlow/{userid}/handoverUserList?caseNum={caseNum}&activeName={activeName}")]
        [CityOperationInterceptor(InterceptionType.ReadOnly)]
        TreeNodeSerializable getHandoverUserList(string userid, string caseNum, string activeName);

        /// <summary>
        /// 根据案件信息返回可移交的人员列表
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "workFlow/{userid}/handoverUserList")]
        [CityOperationInterceptor(InterceptionType.Full)]
        TreeNodeSerializable getHandoverUserListPost(string userid, Stream stream);

        /// <summary>
        /// 根据案件信息返回可编辑的人员列表
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "workFlow/{userid}/editUndertakeUserList")]
        [CityOperationInterceptor(InterceptionType.Full)]
        TreeNodeSerializable editUndertakeUserList(string userid, Stream stream);
        /// <summary>
        /// 根据属性编码返回属性对应的信息
        /// <param userid="userid"></param>
        /// <param nodeName="nodeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "workFlow/{userid}/?nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        List<DataDict> GetSelectItemList(string userid, string nodeName);

        /// <summary>
        /// 根据属性编码返回属性对应的信息
        /// <param userid="userid"></param>
        /// <param dictionaryName="dictionaryName"></param>
        /// <param nodeId="nodeId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "workFlow/{userid}/dictionaryValue?dictionaryName={dictionaryName}&nodeId={nodeId}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        string getDictionaryNodeNameByNodeId(string userid, string dictionaryName, string nodeId);
   
               /// <summary>
        /// 根据属性编码返回属性对应的信息
        /// <param userid="userid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "workFlow/{userid}/dictionaryValues")]
        [CityOperationInterceptor(InterceptionType.Read)]
        List<DataDict> getDictionaryValues(string userid);

        /// <summary>
        /// 获得下一步案件办理人节点树
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/WFGetCaseSecondNodeUndertakemen?flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.ReadOnly)]
        TreeNodeSerializable WFGetCaseSecondNodeUndertakemen(string flowName);

         /// <summary>
        /// 委托人员处理案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNum"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "workFlow/EditUndertakeMan?userID={userID}&caseNum={caseNum}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.ReadOnly)]
        string EditUndertakeMan(string userID, string caseNum, string opinion);
    
    }//end interface
}
