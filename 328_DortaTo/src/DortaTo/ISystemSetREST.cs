/*
 * Declares a WCF service contract with one operation, test, invoked by HTTP GET at
 * FlowViewManage/test, returning a string and marked with CityOperationInterceptor at service
 * interception level.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer.Base;


namespace DortaTo
{
    [System.ServiceModel.ServiceContract(Namespace = "http://www.citysvc.example/civ")]
    public interface ISystemSetREST
    {
        /// <summary>
        /// 测试服务是否成功
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "FlowViewManage/test")]
        [CityOperationInterceptor(InterceptionType.Service)]
        string test();

    }
}
