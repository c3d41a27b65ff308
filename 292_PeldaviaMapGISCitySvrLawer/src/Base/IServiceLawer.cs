using System;
using System.ServiceModel.Description;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 地图瓦片服务接口
    /// </summary>
    public interface IServiceLawer : IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 获取服务文件所在文件夹路径
        /// </summary>
        /// <returns></returns>
        string GetServiceDic();

        /// <summary>
        /// 获取数据配置文件所在文件夹路径
        /// </summary>
        /// <returns></returns>
        string GetAssemblyFilePath();

        /// <summary>
        /// 获取对应的图层的数据文件所在文件夹路径
        /// </summary>
        /// <returns></returns>
        string GetConfigDic();

        /// <summary>
        /// 获取服务程序集文件路径（095 的服务经此接口调用）
        /// </summary>
        /// <returns></returns>
        string GetDllFullName();
    }
}
