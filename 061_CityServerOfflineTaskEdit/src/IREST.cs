/*
 * Defines the WCF web contract for offline-editing tasks: creating, deleting, handing back,
 * handing over and delete-handling cases, inserting the first task-info record, and querying case
 * lists, activity types and tasks. Most operations come in pairs at the same path. The GET form
 * binds query-string values to typed parameters through its UriTemplate. The POST form, chosen by
 * HTTP method alone, receives the raw request body as a Stream and leaves parsing to the
 * implementation. Every operation returns a raw Message, so the implementing class builds the
 * whole response body itself. The declared JSON response format therefore only matters if the body
 * is not written by hand.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using MelveTec.WorkFlowDotNet.WFModel;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.WFGenerateModel;
using CityServer.OfflineTaskEdit;
namespace CityServer.OfflineTaskEdit
{
    /// <summary>
    /// The contract namespace only names the contract in service metadata. Routing is done by each
    /// operation's UriTemplate and HTTP method, so changing the namespace does not change any URL.
    /// Parameters typed int (id0, activeId, and userId in CreateOfflineEditTask only) are converted
    /// by WCF from the query string, so a non-numeric value is rejected before the method runs.
    /// Parameters typed string, including userId elsewhere, arrive unconverted and may be null when
    /// omitted. The geometry value is a JSON object carried in the query string, so callers must
    /// URL-encode it. GetAllTaskEdge and QueryOfflineEditTaskInfo have no POST counterpart.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {


        /// <summary>
        /// 创建离线编辑任务
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="taskName">任务名称</param>
        /// <param name="taskState">任务状态</param>
        /// <param name="option">操作过程描述</param>
        /// <param name="quyu">地区代码</param>
        /// <param name="geometry">地理对象空间范围"{"rings":[[[78.0,76.0],[75.0,78.0],[79.0,80.0],[78.0,76.0]]], "spatialReference":{"wkid":2383}}"</param>
        [OperationContract]
        [WebGet(UriTemplate = "createOfflineEditTask?userId={userId}&taskName={taskName}&taskState={taskState}&option={option}&quyu={quyu}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        Message CreateOfflineEditTask(int userId, string taskName, string taskState, string option, string quyu, string geometry);


        /// <summary>
        /// 创建离线编辑任务[post方式]
        /// </summary>
        /// <param name="requestStream">基于Bean<Map<attr,value>>[POST方式]</Map<attr,value></param>
        [OperationContract]
        [WebInvoke(UriTemplate = "createOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CreateOfflineEditTaskPost(Stream requestStream);


        /// <summary>
        /// 删除离线编辑任务
        /// </summary>
        /// <param name="caseNO">案件唯一标识</param>
        [OperationContract]
        [WebGet(UriTemplate = "deleteOfflineEditTask?caseNO={caseNO}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteOfflineEditTask(string caseNO);


        /// <summary>
        /// 删除离线编辑任务[post方式]
        /// </summary>
        /// <param name="requestStream">基于Bean<Map<attr,value>>[POST方式]</Map<attr,value></param>
        [OperationContract]
        [WebInvoke(UriTemplate = "deleteOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteOfflineEditTaskPost(Stream requestStream);


        /// <summary>
        /// 获取指定流程节点的可办理人员
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFlowNodeUsers?id0={id0}&nextStep={nextStep}", ResponseFormat = WebMessageFormat.Json)]
        Message GetFlowNodeUsers(int id0, string nextStep);


        /// <summary>
        /// 获取当前案件的可办理人员[post方式]
        /// </summary>
        /// <param name="requestStream">基于Bean<Map<attr,value>>[POST方式]</Map<attr,value></param>
        [OperationContract]
        [WebInvoke(UriTemplate = "getFlowNodeUsers", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetFlowNodeUsersPost(Stream requestStream);


        /// <summary>
        ///  退回离线编辑案件
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "handBackOfflineEditTask?id0={id0}&option={option}", ResponseFormat = WebMessageFormat.Json)]
        Message HandBackOfflineEditTask(int id0, string option);


        /// <summary>
        /// 退回离线编辑案件[post方式]
        /// </summary>
        /// <param name="requestStream">基于Bean<Map<attr,value>>[POST方式]</Map<attr,value></param>
        [OperationContract]
        [WebInvoke(UriTemplate = "handBackOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message HandBackOfflineEditTaskPost(Stream requestStream);


        /// <summary>
        /// 增加离线编辑案件案件基本信息（CIV_TASK_INFO、CIV_TASK_INFO_TAG）
        /// (活动ID:默认61(离线编辑）)
        /// (申请人：默认为登录用户)
        /// (申请时间 :默认为系统时间)
        /// (登录用户默认为申请人：
        /// (案件ID :有前台录入输入)
        /// (案件名称：默认为 案件ID + 活动名称 )
        /// (办理人 ：默认为登录用户)
        /// (案件接收时间  :等于案件的申请时间)
        /// (办理时间 ：默认为系统时间)
        /// (案件状态 :默认为草稿)
        /// (先默认审核结论为审核通过）
        /// 案件标记信息(batchId：requestStream中一并传来的)
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "handOverOfflineEditTask?id0={id0}&activeId={activeId}&userId={userId}&caseNo={caseNo}&option={option}", ResponseFormat = WebMessageFormat.Json)]
        Message HandOverOfflineEditTask(int id0, int activeId, string userId, string caseNo, string option);


        /// <summary>
        /// 增加离线编辑案件案件基本信息（CIV_TASK_INFO、CIV_TASK_INFO_TAG）
        /// (活动ID:默认61(离线编辑）)
        /// (申请人：默认为登录用户)
        /// (申请时间 :默认为系统时间)
        /// (登录用户默认为申请人：
        /// (案件ID :有前台录入输入)
        /// (案件名称：默认为 案件ID + 活动名称 )
        /// (办理人 ：默认为登录用户)
        /// (案件接收时间  :等于案件的申请时间)
        /// (办理时间 ：默认为系统时间)
        /// (案件状态 :默认为草稿)
        /// (先默认审核结论为审核通过）
        /// 1.案件标记信息(batchId：requestStream中一并传来的)
        /// 2.办理意见表不写 
        /// 3.原审批意见表不写
        ///  不能设置案件编号因为流程服务自动模式的 id01自动增加并且设置为案件编号
        /// 4.用自动赋值和随机赋值的当前编辑时间值以示区别
        /// </summary>
        /// <param name="requestStream">基于Bean<Map<attr,value>>[POST方式]</Map<attr,value></param>
        [OperationContract]
        [WebInvoke(UriTemplate = "handOverOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message HandOverOfflineEditTaskPost(Stream requestStream);


        /// <summary>
        ///  删除离线编辑任务办理（包括与该项目相关联的布局数据，原始坐标数据等数据）
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "handDelOfflineEditTask?id0={id0}&activeId={activeId}&userId={userId}&caseNo={caseNo}&option={option}", ResponseFormat = WebMessageFormat.Json)]
        Message HandDelOfflineEditTask(int id0, int activeId, string userId, string caseNo, string option);

        /// <summary>
        /// 删除离线编辑任务办理（包括与该项目相关联的布局数据，原始坐标数据等数据）
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "handDelOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message HandDelOfflineEditTaskPost(Stream requestStream);


        /// <summary>
        ///  插入civtaskinfo表第一条信息
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "insertCivTaskInfo?userId={userId}&caseNO={caseNO}&prjguid={prjguid}&geometry={geometry}&geometryType={geometryType}&quyu={quyu}", ResponseFormat = WebMessageFormat.Json)]
        Message InsertCivTaskInfo(string userId, string caseNO, string prjguid, string geometry, string geometryType, string quyu);

        /// <summary>
        /// 插入civtaskinfo表第一条信息
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "insertCivTaskInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message InsertCivTaskInfoPost(Stream requestStream);


        /// <summary>
        /// 查询用户在办离线编辑案件列表
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDoingCaseList?userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDoingCaseList(string userId);


        /// <summary>
        ///  查询用户在办离线编辑案件列表
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getDoingCaseList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetDoingCaseListPost(Stream requestStream);

        /// <summary>
        /// 查询活动类型
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFunCodeLibByHDID?activeId={activeId}", ResponseFormat = WebMessageFormat.Json)]
        Message GetFunCodeLibByHDID(string activeId);

        /// <summary>
        /// 查询活动类型
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getFunCodeLibByHDID", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetFunCodeLibByHDIDPost(Stream requestStream);   
       
        /// <summary>
        /// 查询所有离线编辑任务
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getAllTaskEdge", ResponseFormat = WebMessageFormat.Json)]
        Message GetAllTaskEdge();

        /// <summary>
        /// 根据 前端传过来的条件查询 离线编辑任务信息
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "queryOfflineEditTaskInfo?strCon={strCon}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryOfflineEditTaskInfo(string strCon);
    }
}
