/*
 * Declares the REST contract for call-center work orders: listing a user's orders, downloading a
 * file by path as bytes, posting step feedback, marking an order read, reading an order's feedback
 * and counting open orders. Every operation wraps its result in ResultData or ResultWithoutData
 * and carries the NotLoadGlobalVariables interceptor.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using VelroMex.Code.Entity.CallCenter;
using VelroMex.Code.Module;

namespace VelroMex.Code.Common
{
    /// <summary>
    /// The interface has no access modifier, so it is internal. It shares this namespace URI with
    /// the live and third-party contracts.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/mobilebusiness")]
    interface ICallCenterREST
    {
        [OperationContract]
        [Description("获取呼叫系统工单列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<CallTask> GetCaseListByUserIdAndType(int userId, int type);

        [OperationContract]
        [Description("根据URL地址获取指定文件，二进制返回")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<Byte[]> DownloadByteResource(string path);

        /// <summary>
        /// Unlike the other operations here, this one uses [WebInvoke], which defaults to POST. The
        /// CallFeedback therefore arrives in the request body rather than the query string.
        /// </summary>
        [OperationContract]
        [Description("工单反馈，分四步反馈：接单、到达、处理、消单")]
        [WebInvoke]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultWithoutData Feedback(CallFeedback feedback);

        [OperationContract]
        [Description("设置工单已读")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultWithoutData SetCaseRead(string caseNo, string reporter, string reporterId, string position, string preengageTime);

        [OperationContract]
        [Description("根据工单号获取工单反馈信息")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<CallFeedback> GetCaseFeedbackInfo(string caseNo);

        [OperationContract]
        [Description("获取未办工单数目")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<int> GetUndoingCaseNumByUserId(int userId);
    }
}
