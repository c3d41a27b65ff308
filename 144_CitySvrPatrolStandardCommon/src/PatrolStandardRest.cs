/*
 * Exposes a WCF REST contract with one HTTP GET operation that returns a fixed greeting in a
 * ResultData envelope and is marked for interception after it runs.
 */
using Robot;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace CitySvr_Patrol_Standard.Common
{
    /// <summary>
    /// Rest API 服务契约，启用注解调用
    /// </summary>
    [ServiceContract]
    public class PatrolStandardRest
    {


        /// <summary>
        /// Takes no input, so every call returns the same payload.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.AfterOperation)]
        public ResultData<string> HelloWorld()
        {
            ResultData<string> result = new ResultData<string>();
            result.ResultCode = 200;
            result.ResultMessage = "Congratulations！";

            // Adds to DataList without creating it, so this relies on ResultData's constructor to
            // initialise the list.
            result.DataList.Add("thks,Hello World!");
            return result;
        }
    }
}
