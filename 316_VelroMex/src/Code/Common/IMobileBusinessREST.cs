/*
 * Declares the mobile field-service contract, exposed through WCF's web HTTP model. It covers
 * daily patrol plans with arrival and feedback reporting, in-progress cases and messages, repair
 * work orders, and trace-based arrival checks. Most operations use WebGet with no UriTemplate, so
 * each one is addressed by its method name and takes its parameters from query-string values with
 * the same names. FeedBack and UploadFeedItems use WebInvoke instead, which defaults to POST and
 * reads the FeedItem list from the request body, since a list cannot be bound from the query
 * string. Several repair and state operations return a plain string rather than a result wrapper,
 * so the implementation decides the payload format. GetBurstDisplayFields is the only operation
 * with its own route: GET BurstAnalyze/{burstType}/BurstDisplayFields, where burstType comes from
 * the path segment and the response is JSON.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using System.Collections.Generic;
using VelroMex.Code.Entity.FlowCase;
using VelroMex.Code.Entity.FeedBack;
using VelroMex.Code.Entity;
using System.ComponentModel;
using VelroMex.Code.Entity.MyPlan;
using VelroMex.Code.Module;
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace VelroMex.Code.Common
{
    /// <summary>
    /// The contract namespace is set explicitly, so changing it changes how clients see the
    /// contract in metadata and in XML-formatted messages. The interface has no access modifier,
    /// which makes it internal, so only this assembly can implement or reference it. Every
    /// operation except GetBurstDisplayFields carries CityOperationInterceptor with the same two
    /// flags OR-ed into one value. GetBurstDisplayFields has neither the interceptor nor a
    /// Description, so anything that relies on them does not apply to it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/mobilebusiness")]
    interface IMobileBusinessREST
    {
        /// <summary>
        /// 获取当天的巡检任务
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <returns></returns>
        [OperationContract()]
        [Description("获取指定巡检员当天的巡检任务")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<PatrolTask> GetPlan(int userID);

        /// <summary>
        /// 校验任务为已读
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        [OperationContract()]
        [Description("标记任务已读")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultWithoutData SetTaskRead(string TaskID);

        /// <summary>
        /// 获取任务数量
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract()]
        [Description("获取任务数量")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<int> GetTaskNum(string UserID);

        /// <summary>
        /// 到位
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="Index">当前Index</param>
        /// <returns></returns>
        [OperationContract()]
        [Description("到位")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultWithoutData ReportArrived(int TaskID, int Index);
        /// <summary>
        /// 获取反馈项
        /// </summary>
        /// <param name="PatrolTypeList">巡检类型</param>
        /// <returns></returns>
        [OperationContract()]
        [Description("获取反馈项")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<FeedBackItem> GetFbGroupByType(string PatrolTypeList);
        /// <summary>
        /// 反馈信息
        /// </summary>
        /// <param name="items">反馈项</param>
        /// <returns></returns>
        [OperationContract()]
        [Description("巡检任务反馈")]
        [WebInvoke()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultWithoutData FeedBack(List<FeedItem> items);

        /// <summary>
        /// Both identifiers are ints bound from the query string. A value that does not parse as an
        /// integer is rejected while the request is being bound, before the implementation runs,
        /// and a parameter that is left out arrives as 0.
        /// </summary>
        [OperationContract()]
        [Description("获取在办案件")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<DoingCase> GetDoingCase(int userID, int planID);

        /// <summary>
        /// Unlike most of its neighbours, this returns GetCurrMsgResult directly instead of a
        /// ResultData wrapper. It takes the same userID, flowid and casenos arguments as
        /// GetTipMessage, so a client can send one set of values to both. Listing the three
        /// attributes in a single bracket is equivalent to the stacked form used elsewhere.
        /// </summary>
        [OperationContract(), Description("获取短消息"), WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        GetCurrMsgResult GetMyCurrMsg(int userID, string flowid, string casenos);

        /// <summary>
        /// 获取提示信息
        /// </summary>
        /// <param name="userID">处理人ID</param>
        /// <param name="flowid">流程ID</param>
        /// <param name="casenos">案件号</param>
        /// <returns>返回警告消息</returns>
        [OperationContract(), Description("获取提示信息"), WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<TipMessage> GetTipMessage(int userID, string flowid, string casenos);
        /// <summary>
        /// 抢修工单
        /// </summary>
        /// <param name="userID">区分当前登陆人员工单数量</param> 
        /// <returns></returns>
        [OperationContract(), Description("抢修工单获取"), WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        string GetRepairTask(int userID);

        /// <summary>
        /// 抢修工单详情获取
        /// </summary>
        /// <param name="type">请求工单详情</param> 
        /// <param name="TaskID">抢修工单ID</param>
        /// <param name="userId">反馈人ID</param> 
        /// <param name="position">当前位置</param>
        /// <param name="orderId">工单编号</param>
        /// <returns></returns>
        [OperationContract(), Description("抢修工单详情获取"), WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        string GetRepairTaskDetail(string type, int TaskID, int userId, string position, int orderId);

        /// <summary>
        /// 抢修工单详情反馈
        /// </summary>
        /// <param name="taskID">任务单ID</param> 
        /// <param name="userId">反馈人ID</param>
        /// <param name="picName">图片名称</param>
        /// <param name="description">描述</param>
        /// <param name="nodeType">任务节点</param>
        /// <param name="position">当前位置</param> 

        [OperationContract(), Description("抢修工单节点反馈"), WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        string ReportRepairTask(int taskID, int userId, string picName, string description, int nodeType,
            string position, string Depth, string Diameter, string Material, string AddrDes);

        /// <summary>
        /// 获取我的计划（已办相关联事件表）目前的到位和反馈状态
        /// 主要处理爆管和停水PDA端离线问题
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <returns></returns>
        [OperationContract()]
        [Description("获取我的计划（已办相关联事件表）目前的到位和反馈状态")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        string GetTaskState(int userID);

        /// <summary>
        /// 巡检计划反馈
        /// </summary>
        /// <param name="items">反馈项</param>
        /// <returns></returns>
        [OperationContract()]
        [Description("巡检计划反馈")]
        [WebInvoke()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultWithoutData UploadFeedItems(List<FeedItem> items);

        /// <summary>
        /// 获取爆管分析显示重要字段
        /// </summary>
        /// <returns></returns>
        [OperationContract(), Description("读取爆管分析配置"), WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultWithoutData GetPipeBrokenConfig();

        /// <summary>
        /// 根据轨迹自动计算未到位巡线点到位情况，默认当天所有计划
        /// </summary>
        /// <returns></returns>
        [OperationContract()]
        [Description("根据轨迹自动计算未到位巡线点到位情况，默认当天所有计划")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<string> CheckByTrace(string day);

        /// <summary>
        /// 单条计划的根据轨迹校正未到位巡线点，不传时间默认使用计划时间
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [Description("单条计划的根据轨迹校正未到位巡线点，不传时间默认使用计划时间")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultWithoutData CheckOneTask(int taskID, string start, string end);

        /// <summary>
        /// 获取爆管分析显示字段
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BurstAnalyze/{burstType}/BurstDisplayFields", ResponseFormat = WebMessageFormat.Json)]
        ResultData<BurstDisplayFieldConfig> GetBurstDisplayFields(string burstType);
    }
}
