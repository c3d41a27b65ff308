/*
 * Declares the REST contract: GET routes under PatrolManage that bind query strings to statistics
 * and location operations returning Res wrappers, plus a test route and a POST hotline report.
 */
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.Lawer;
using PatrolInterface.Model;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace PatrolInterface
{
    /// <summary>
    /// The namespace attribute sets the contract namespace for this WCF service interface.
    /// </summary>
    [ServiceContract(Namespace = "http://www.patrol-civ.example/civ")]
    public interface IREST
    {
        #region 测试
        /// <summary>
        /// A GET with no parameters that returns JSON, usable as a reachability check.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();
        #endregion

        #region 巡视管理
        /// <summary>
        /// Query variables are bound to method parameters by name. An absent variable arrives as
        /// null, which the data layer turns into "" and reads as the current month.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "PatrolManage/GetMileageData?timeStart={timeStart}&timeEnd={timeEnd}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Param)]
        Res<MileageData> getMileageData(string timeStart, string timeEnd);

        /// <summary>
        /// flowName is passed on as the case type filter. Leaving it empty counts every type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "PatrolManage/GetCaseNum?timeStart={timeStart}&timeEnd={timeEnd}&flowName={flowName}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Param)]
        Res<CaseNum> getCaseNum(string timeStart, string timeEnd, string flowName);

        /// <summary>
        /// station limits the arrival rate to one station. Leaving it empty covers all stations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "PatrolManage/GetAvailabilityRate?timeStart={timeStart}&timeEnd={timeEnd}&station={station}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Param)]
        Res<ArriveRate> getAvailabilityRate(string timeStart, string timeEnd, string station);

        /// <summary>
        /// Takes only the time range, and the data layer always filters on the same source.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "PatrolManage/GetTimelyRate?timeStart={timeStart}&timeEnd={timeEnd}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Param)]
        Res<TimelyRate> getTimelyRate(string timeStart, string timeEnd);

        /// <summary>
        /// coordinateType picks "local", "gps" or "gould" output. Any other value falls back to
        /// local coordinates.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "PatrolManage/GetPatrolerLocations?patrolId={patrolId}&date={date}&coordinateType={coordinateType}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Param)]
        Res<PatrolLocation> getPatrolerLocation(string patrolId, string date, string coordinateType);

       
        /// <summary>
        /// department may list several names separated by commas. Leaving it empty returns every
        /// patroller.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "PatrolManage/GetPatrolerRealtimeLocation?coordinateType={coordinateType}&department={department}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Param)]
        Res<RealtimeLocation> getPatrolerRealtimeLocation(string coordinateType, string department);
        #endregion

        #region 热线转报接口
        /// <summary>
        /// 热线转报上报事件接口
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="flowName">事件类型</param>
        /// <param name="hotlineCode">热线工单号</param>
        /// <param name="data">附件信息</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotlineEventReport?eventName={eventName}&flowName={flowName}&hotlineCode={hotlineCode}&data={data}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status HotlineEventReport(string eventName, string flowName, string hotlineCode,string data);
        #endregion

    }
}
