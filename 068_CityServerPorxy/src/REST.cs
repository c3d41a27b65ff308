/*
 * Fetches the target URL with a blocking HttpWebRequest and streams the remote body back
 * unchanged, labelled as UTF-8 JSON. The POST route only reads the address from its body and
 * reuses the GET path, so both share one fetch and one error handling.
 */
namespace CityServer.Porxy
{
    using System.IO;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Web;
    using System.Text;
 

    //并发访问模式 设置为多线程访问，默认为Single单线程访问
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    //设置允许Rest服务支持Session会话，没有这条编译能通过但是Session永远获取不到值
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST:IREST
    {
        #region IService 成员

        public Message CommonProxy(string url)
        {
            // Any exception, including a WebException thrown by GetResponse on an error status,
            // makes the operation return null.
            try
            {
                //建立到网络资源的连接
                HttpWebRequest webQuery = WebRequest.Create(url) as HttpWebRequest;
                //等待资源返回
                WebResponse webResp = webQuery.GetResponse();
                Stream respStream = webResp.GetResponseStream();
                return WebOperationContext.Current.CreateStreamResponse(respStream, "application/json; charset=utf-8");
            }
            catch
            {
                return null;
            }
        }

        public Message CommonProxyPost(Stream requestStream)
        {
            using (var rdr = new StreamReader(requestStream, Encoding.Default))
            {
                // The whole body, decoded with Encoding.Default and not trimmed, is used as the
                // address.
                return CommonProxy(rdr.ReadToEnd());
            }
        }
        #endregion
    }
}
