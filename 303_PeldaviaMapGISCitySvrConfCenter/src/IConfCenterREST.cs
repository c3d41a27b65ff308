using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.ConfCenter
{
    /// <summary>
    /// 提供对后台配置文件访问的REST接口
    /// </summary>
    [ServiceContract]
    public interface IConfCenterREST
    {
        /// <summary>
        /// 读取配置文件中心微件的配置文件
        /// </summary>
        /// <returns>
        /// 返回对应类型微件XML文件
        /// </returns>
        [OperationContract]
        [WebGet(UriTemplate = "WidgetConfig?solution={solution}&fileName={fileName}")]
        [CityOperationInterceptor((InterceptionType.Business))]
        Rnt WidgetConfig(string solution, string fileName);
    }
}
