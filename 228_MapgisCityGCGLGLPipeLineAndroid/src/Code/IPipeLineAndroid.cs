using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MapgisCity_GCGL_GL_PipeLine_Android.Entity;

namespace MapgisCity_GCGL_GL_PipeLine_Android.Code
{
    // 注意: 如果更改此处的接口名称“IPipeLineAndroid”，则也必须更新 Web.config 中对“IPipeLineAndroid”的引用。
    /// <summary>
    ///     管道工程的监管
    /// </summary>
    [ServiceContract(Namespace = "http://www.cityservice.example/civ")]
    public interface IPipeLineAndroid
    {
        /// <summary>
        ///     服务是否可用的测试接口
        /// </summary>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.TERMINATE)]
        [OperationContract]
        [WebInvoke(Method = WebRequestMethods.Http.Get, UriTemplate = "svcTest?userID={userID}")]
        Result<string> svcTest(string userID);

        /// <summary>
        /// 获取正在办理的管道工程列表
        /// </summary>
        /// <returns>
        ///     返回管道工程列表，返回PipeProjectInfo类的数组
        /// </returns>
        [CityOperationInterceptor(InterceptionType.TERMINATE)]
        [OperationContract]
        [WebInvoke(Method = WebRequestMethods.Http.Get, UriTemplate = "GetDoingPipeProjectList")]
        Result<PipeProjectInfo> GetDoingPipeProjectList();

        /// <summary>
        /// 管道工程外线施工的上报
        /// </summary>
        /// <param name="reportItem">正在施工的工程上报信息</param>
        /// <returns>
        ///         1表示上报成功
        ///         0表示上报失败
        /// </returns>
        [CityOperationInterceptor(InterceptionType.TRANSFORM_UPLOADING)]
        [OperationContract]
        [WebInvoke(Method = WebRequestMethods.Http.Post, UriTemplate = "PipeReport")]
        Result<string> PipeReport(PipeReportItem reportItem);

        /// <summary>
        /// 管道工程施工状态上报
        /// </summary>
        /// <param name="reportItem">管道工程施工状态基本信息</param>
        /// <returns>
        ///         1表示上报成功
        ///         0表示上报失败
        /// </returns>
        [CityOperationInterceptor(InterceptionType.TRANSFORM_UPLOADING)]
        [OperationContract]
        [WebInvoke(Method = WebRequestMethods.Http.Post, UriTemplate = "PipeProjectReportState")]
        Result<string> PipeProjectReportState(PipeProjectState reportItem);

    }
}
