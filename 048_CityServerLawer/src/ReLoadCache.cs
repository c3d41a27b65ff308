/*
 * Refreshes the cached configuration sources by calling each holder's ReLoad in a fixed sequence.
 * The application XML configuration goes first, followed by connection strings, proxy, Baidu API,
 * coordinate transform and GIS server settings.
 */
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.Lawer
{
    /// <summary>
    ///重新加载缓存类
    /// </summary>
    public class ReLoadCache
    {
        public static void ReLoadAllConfig()
        {
            AppConfigXml.ReLoad();
            //数据库连接串管理器重新加载
            ConnectionStringManager.ReLoad();
            //服务器代理配置类重新加载
            CityServerProxyConfig.ReLoad();
            //百度API配置参数
            BaiduAPIConfig.ReLoad();
            //GIS坐标转换参数重新加载
            CoorTrans.ReLoad();
            //GIS服务器参数重新加载
            MemoryCacheK9.ReLoad();
        }
    }

}
