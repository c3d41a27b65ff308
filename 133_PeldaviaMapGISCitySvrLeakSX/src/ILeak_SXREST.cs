/*
 * Declares the HTTP contract of the leak service: three GET queries, five POST operations that
 * take a raw request body, and two workflow calls. Leak_SXREST implements it and hands each call
 * on.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Leak_SX
{
    /// <summary>
    /// Every operation carries the same interceptor attribute, built from the default value of
    /// InterceptionType.
    /// </summary>
    [ServiceContract]
    public interface ILeak_SXREST
    {
        #region REST GET方法
        /// <summary>
        /// UriTemplate binds the query value to the parameter of the same name. For example,
        /// GetLeakPlan?IDList=3,7 arrives as the single string "3,7".
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLeakPlan?IDList={IDList}")]
        [CityOperationInterceptor(default(InterceptionType))]
        GetLeakPlanResult GetLeakPlan(string IDList);

        [OperationContract]
        [WebGet(UriTemplate = "GetLeakSubPlan?TaskID={TaskID}")]
        [CityOperationInterceptor(default(InterceptionType))]
        GetLeakPlanResult GetLeakSubPlan(string TaskID);

        [OperationContract]
        [WebGet(UriTemplate = "GetLeakTaskInfo?TaskIDs={TaskIDs}")]
        [CityOperationInterceptor(default(InterceptionType))]
        GetTaskListResult GetLeakTaskInfo(string TaskIDs);
        #endregion

        #region REST Post方法
        /// <summary>
        /// WebInvoke without a Method means POST. The Stream parameter is not named in the
        /// template, so it receives the unparsed request body, while f is bound from the query
        /// string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportKeyPointList?f={f}")]
        [CityOperationInterceptor(default(InterceptionType))]
        LeakPlanKeyPointResult ExportKeyPointListPost(string f, Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "InsertLeakPlan?f={f}")]
        [CityOperationInterceptor(default(InterceptionType))]
        InsertLeakPlanResult InsertLeakPlanPost(string f, Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateLeakPlan?f={f}")]
        [CityOperationInterceptor(default(InterceptionType))]
        Rnt UpdateLeakPlanPost(string f, Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateLeakSubPlan?f={f}")]
        [CityOperationInterceptor(default(InterceptionType))]
        Rnt UpdateLeakSubPlanPost(string f, Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateLeakTask?f={f}")]
        [CityOperationInterceptor(default(InterceptionType))]
        Rnt UpdateLeakTaskPost(string f, Stream stream);
        #endregion

        #region 工作流接口
        /// <summary>
        /// With no UriTemplate, WebGet maps each parameter to a query-string key of the same name,
        /// as in WFCreateCase?flowName=a&amp;userID=5&amp;caseName=b. userID must convert to int,
        /// and ID0 and nextActID to Int64, or the call fails before the method runs.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(default(InterceptionType))]
        string WFCreateCase(string flowName, int userID, string caseName);

        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(default(InterceptionType))]
        string CaseHandOverForSX(Int64 ID0, Int64 nextActID, string nextUserID, string option);
        #endregion
    }
}
