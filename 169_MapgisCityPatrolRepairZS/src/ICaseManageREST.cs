/*
 * Declares the WCF service contract that CaseManageREST implements. It has four GET operations
 * routed by UriTemplate under CaseManage/, each wrapped by CityOperationInterceptor with
 * InterceptionType.All. FlowTimingFinish returns a Status; the other operations return plain
 * strings.
 */
using System;
using System.Linq;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace MapgisCity_PatrolRepair_ZS
{
    /// <summary>
    /// Every operation is bound to HTTP GET, so a plain GET request triggers the data-changing
    /// FlowTimingFinish and FixHotCaseInfo jobs.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface ICaseManageREST
    {
        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test")]
        [CityOperationInterceptor(InterceptionType.All)]
        string test();

        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/helloWorld")]
        [CityOperationInterceptor(InterceptionType.All)]
        string helloWorld();

        /// <summary>
        /// 承办人为主管的流程定时跳转结案
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/FlowTimingFinish")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status FlowTimingFinish();

        /// <summary>
        /// 更新工单时间
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/FixHotCaseInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        string FixHotCaseInfo();
    }

}
