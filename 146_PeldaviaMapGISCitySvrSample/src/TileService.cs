/*
 * Loads an ITileFactory plugin for a named tile service and forwards each request to it. The
 * plugin list and config folders are found from this assembly's own file name. InstanceTile runs
 * again on every request, and the name is validated each time. As a service behavior it also
 * attaches a FaultErrorHandler to the host's channel dispatchers.
 */
namespace Peldavia.MapGISCitySvr.Sample
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Syndication;
    using System.ServiceModel.Web;
    using System.Xml.Schema;
    using Peldavia.MapGISCitySvr.Lawer.Base;
    using Peldavia.MapGISCitySvr.Lawer.Map;
    
    /// <summary>
    /// 切片服务基座类
    /// </summary>
    public class TileService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region IServiceLawer
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        public string GetServiceDic()
        {
            // For the path above this yields "Tile", which names the service folder.
            string GetServiceName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + GetServiceName;
        }
        public string GetAssemblyFilePath()
        {
            string GetServiceName0 = Path.GetFileNameWithoutExtension(GetDllFullName());
            // With a module named "Tile" this gives ConfCenterCityInterface +
            // "\Assembly\Tile\Assembly.xml", the file InstanceTile reads plugins from.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + GetServiceName0 + "\\Assembly.xml";
        }
        public string GetConfigDic()
        {
            string GetServiceName0 = Path.GetFileNameWithoutExtension(GetDllFullName());
            // The trailing backslash lets callers append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + GetServiceName0 + "\\";
        }
        #endregion

        /// <summary>
        /// 初始化工厂实例
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <returns></returns>
        protected ITileFactory InstanceTile(string ServerName)
        {
            // Lowercasing makes validation and plugin lookup use the same key whatever case the
            // caller sent.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // A FaultException reports the bad name to the client as a fault.
                throw new FaultException("瓦片服务名" + ServerName + "无效");
            }
            // Picks the plugin registered under the "Tile" category with this service name.
            return AssemblyTool.IPlugInstance<ITileFactory>(GetAssemblyFilePath(), "Tile", ServerName);
        }

        /// <summary>
        /// 获得切片服务地图信息
        /// </summary>
        /// <param name="TileName">切片服务名</param>
        /// <returns></returns>
        public MapInfo _GetTileInfo(string TileName)
        {
            // The same name selects the factory and is passed on to it.
            return InstanceTile(TileName).GetTileInfo(TileName);
        }

        /// <summary>
        /// 获取瓦片
        /// </summary>
        /// <param name="TileName">切片服务名</param>
        /// <param name="level">切片的级别</param>
        /// <param name="row">切片的行号</param>
        /// <param name="col">切片的列号</param>
        /// <returns>调用成功后为为切片二进制流，调用失败时返回为空</returns>
        public Stream _GetTile(string TileName, string level, string row, string col)
        {
            // WebOperationContext.Current is only set inside a web-HTTP operation, so these
            // helpers need that context. The header is set before the factory runs.
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
            return InstanceTile(TileName).GetTile(TileName, level, row, col);

        }
        /// <summary>
        /// 提供瓦片。
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <returns>图像数据流</returns>
        public Stream _GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            // The header is image/jpeg here whatever the format argument holds.
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
            return InstanceTile(tileServerName).GetTileByBound(tileServerName, bbox, size, format, transparent, imageSR, bboxSR, f);
        }
        #region IServiceBehavior 成员

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {

        }

        /// <summary>
        /// One handler instance is created and shared by every channel dispatcher.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler meh = new FaultErrorHandler();
            foreach (ChannelDispatcher cd in serviceHostBase.ChannelDispatchers)
            {
                // Added to each dispatcher so that errors from every endpoint pass through the
                // same handler.
                cd.ErrorHandlers.Add(meh);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

        }

        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
        }
    }
}
