/*
 * Declares a WCF REST service contract whose operations are all HTTP GET endpoints. The test
 * endpoint returns a plain string as JSON. The other operations return Res wrappers: Res<values>
 * (through the alias above) or Res<PatrolLocation> and Res<RealtimeLocation>. Four statistics
 * operations take timeStart and timeEnd, bound by name from the query string in each UriTemplate.
 * The URL path comes from the UriTemplate, not the method name, so getPatrolerLocation answers at
 * GetPatrolerLocations. Every operation except test carries the exception interceptor attribute.
 */
using CityServer.galtara.Model;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Res = CityServer.galtara.Model.Res<CityServer.galtara.Model.values>;

namespace CityServer.galtaRa
{
    /// <summary>
    /// The Namespace value becomes the contract's XML namespace, so any service or client built
    /// against this contract must use the same string. Only test sets ResponseFormat to JSON; the
    /// other operations leave it at the WCF default.
    /// </summary>
    [ServiceContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public interface IREST
    {
        #region 测试接口
        /// <summary>
        /// 测试服务
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test", ResponseFormat = WebMessageFormat.Json)]
        string test();
        #endregion

        /// <summary>
        /// 巡检里程接口
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "projectManage/getMileageData?timeStart={timeStart}&timeEnd={timeEnd}")]
        [CityOperationInterceptorAttribute(InterceptionType.Exception)]//异常控制器
        Res getMileageData(string timeStart, string timeEnd);
        /// <summary>
        /// 案件数量接口
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "projectManage/getCaseNum?timeStart={timeStart}&timeEnd={timeEnd}")]
        [CityOperationInterceptorAttribute(InterceptionType.Exception)]//异常控制器
        Res getCaseNum(string timeStart, string timeEnd);
        /// <summary>
        /// 完好率接口
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "projectManage/getAvailabilityRate?timeStart={timeStart}&timeEnd={timeEnd}")]
        [CityOperationInterceptorAttribute(InterceptionType.Exception)]//异常控制器
        Res getAvailabilityRate(string timeStart, string timeEnd);
        /// <summary>
        /// 及时率接口
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "projectManage/getTimelyRate?timeStart={timeStart}&timeEnd={timeEnd}")]
        [CityOperationInterceptorAttribute(InterceptionType.Exception)]//异常控制器
        Res getTimelyRate(string timeStart, string timeEnd);
        /// <summary>
        /// 巡检员轨迹接口
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "projectManage/GetPatrolerLocations?patrolId={patrolId}&date={date}")]
        [CityOperationInterceptorAttribute(InterceptionType.Exception)]//异常控制器
        Res<PatrolLocation> getPatrolerLocation(string patrolId, string date);

        /// <summary>
        /// 巡检员实时位置接口
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "projectManage/GetPatrolerRealtimeLocation")]
        [CityOperationInterceptorAttribute(InterceptionType.Exception)]//异常控制器
        Res<RealtimeLocation> getPatrolerRealtimeLocation();
    }
}
