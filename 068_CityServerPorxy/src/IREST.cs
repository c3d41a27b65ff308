/*
 * Declares the WCF web contract for a pass-through proxy: a GET carries the target in the url
 * query parameter, while a POST carries the target address as its body, and both are answered with
 * a raw Message.
 */
namespace CityServer.Porxy
{
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Web;

    /// <summary>
    /// This namespace only qualifies the service contract. Clients reach the operations through the
    /// UriTemplate routes, not through it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 对第三方网络请求进行公共代理
        /// </summary>
        /// <param name="url">要代理的地址，get获取时，所有参数必须作为该地址的一部分</param>
        /// <returns>第三方服务返回的数据流，请求失败时为null</returns>
        [OperationContract]
        [WebGet(UriTemplate = "CommonProxy?url={url}",
            ResponseFormat = WebMessageFormat.Json)]
        Message CommonProxy(string url);

        /// <summary>
        /// 对第三方网络请求进行公共代理
        /// </summary>
        /// <param name="requestStream">请求体，其内容为要代理的地址</param>
        /// <returns>第三方服务返回的数据流，请求失败时为null</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CommonProxy",
            Method = "POST",
            ResponseFormat = WebMessageFormat.Json)]
        Message CommonProxyPost(Stream requestStream);
    }
}
