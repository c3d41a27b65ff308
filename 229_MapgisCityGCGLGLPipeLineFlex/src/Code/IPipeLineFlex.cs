/*
 * Declares the WCF service contract for monitoring pipeline construction projects, exposed as
 * REST-style endpoints through WebInvoke. The read operations use GET, and their UriTemplate query
 * variables bind by name to the string parameters. The one write operation, savePipeProjExtent,
 * uses POST and takes its ReportProjExtent from the request body. Every operation carries the
 * Authority interceptor attribute and returns a Result<T> wrapper whose resultContent array holds
 * the data. PipeLineFlex implements the contract and passes each call to PipeLineFlexManager.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using MapgisCity_GCGL_GL_PipeLine_Flex.Entity;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_GCGL_GL_PipeLine_Flex.Code
{
    /// <summary>
    /// 管道线工程施工过程中的动态监管
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IPipeLineFlex
    {
        #region 其他方法
        /// <summary>
        /// Test endpoint: the userID query value goes straight to the implementation, which parses
        /// it as an int and echoes it back in ResultCode.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "svcTest?userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Authority)]
        Result<string> svcTest(string userID);
        #endregion

        #region 工程范围有关接口

        /// <summary>
        /// The template has no query variables, so the whole POST body is deserialized into
        /// reportProjExtent. A geomID that is blank or "-1" creates a new extent row, and a numeric
        /// geomID overwrites that row. On success the response content is a one-element array
        /// holding the row's ID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
                   UriTemplate = "savePipeProjExtent")]
        [CityOperationInterceptor(InterceptionType.Authority)]
        Result<string> savePipeProjExtent(ReportProjExtent reportProjExtent);

        /// <summary>
        /// 获取工程范围
        /// </summary>
        /// <param name="geomID">工程范围的记录ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
                   UriTemplate = "getProjExtent?geomID={geomID}")]
        [CityOperationInterceptor(InterceptionType.Authority)]
        Result<string> getProjExtent(string geomID);
        #endregion
        #region 工程相关查询接口
        /// <summary>
        /// 获取所有的在建管道线工程
        /// </summary>
        /// <returns>所有的在建管道线工程，以及标段信息</returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
                   UriTemplate = "getAllPipeProjList")]
        [CityOperationInterceptor(InterceptionType.Authority)]
        Result<PipeProjInfo> getAllPipeProjList();

        /// <summary>
        /// 获取指定的管线工程、标段的信息
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID，如果为空字符串或者字符串"-1"，则只需要返回工程信息，不需要返回标段信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
                   UriTemplate = "getProj_BidInfo?projectID={projectID}&bidID={bidID}")]
        [CityOperationInterceptor(InterceptionType.Authority)]
        Result<PipeProjInfo> getProj_BidInfo(string projectID, string bidID);

        /// <summary>
        /// 获取某个工程的监管上报的记录
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID，如果该值为null或者空字符串或者字符串"-1"则查询的是整个工程的上报详情，
        /// 否则是查询指定的标段的上报详情</param>
        /// <param name="startTime">上报时间的开始时间，如果开始时间或者结束时间为null或者空字符串，那么就不查询上报时间的信息</param>
        /// <param name="endTime">上报时间的结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
                   UriTemplate = "getPipeReportList?projectID={projectID}&bidID={bidID}&startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.Authority)]
        Result<PipeReportInfo> getPipeReportList(string projectID, string bidID, string startTime, string endTime);

        /// <summary>
        /// 获取工程施工状态列表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID，如果为空或者等于 -1则查询工程的施工状态报告</param>
        /// <param name="startTime">上报时间的开始时间</param>
        /// <param name="endTime">上报时间的结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
                   UriTemplate = "getPipeStateList?projectID={projectID}&bidID={bidID}&startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.Authority)]
        Result<ProjectState> getPipeStateList(string projectID, string bidID, string startTime, string endTime);


        #endregion 
    }
}
