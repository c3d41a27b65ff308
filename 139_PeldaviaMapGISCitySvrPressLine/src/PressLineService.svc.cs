/*
 * Base service that locates its files from the executing assembly's name and forwards each
 * press-line request to a plug-in factory chosen by server name. Paths join EnvironmentTool roots
 * with the assembly's file name without extension, so renaming the DLL moves its Assembly.xml and
 * configuration folder. Both request methods validate the name, load an IPressLineFactory from
 * Assembly.xml under the PressLine entry and call the same-named method on it. As a service
 * behavior it also adds one FaultErrorHandler to every channel dispatcher.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.IO;
using System.ServiceModel.Description;
using System.Collections.ObjectModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.Reflection;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.ServiceModel.Web;

namespace Peldavia.MapGISCitySvr.PressLine
{
    public class PressLineService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 获取当前服务器上程序集的位置（包含DLL）
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            string AbPath = Assembly.GetExecutingAssembly().CodeBase;
            return AbPath.Replace("file:///", "");
        }

        /// <summary>
        /// 获取当前服务提供程序集所在的目录
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            string FileName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + FileName;
        }

        /// <summary>
        /// 获取当前服务Assembly.xml的路径
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        }

        /// <summary>
        /// 获取当前服务的配置文件目录
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            // The trailing backslash lets callers append a bare file name, as
            // PressLineConf.GetInfoItem does.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }

        #region 操作实例

        protected IPressLineFactory InstancePressLine(string ServerName)
        {
            // The name is lower-cased before validation and lookup. InstanceStream skips this
            // step, but the REST GetStreamInfo path lower-cases the name before reaching it.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // An unknown name ends the request with a FaultException before any plug-in is
                // loaded.
                throw new System.ServiceModel.FaultException("服务名" + ServerName + "无效");
            }
            return AssemblyTool.IPlugInstance<IPressLineFactory>(GetAssemblyFilePath(), "PressLine", ServerName);
        }

        protected IPressLineFactory InstanceStream(string ServiceName)
        {
            if (!SvrTool.IsSvrValidate(ServiceName))
            {
                throw new System.ServiceModel.FaultException("服务名" + ServiceName + "无效");
            }
            return AssemblyTool.IPlugInstance<IPressLineFactory>(GetAssemblyFilePath(), "PressLine", ServiceName);
        }

        #endregion

        #region 接口实现

        public Stream _DrawPressLine(ExportInputCon exportinputcon, string strLayerIDs, string strFldIDs)
        {
            // Sets the response content type on the current web operation context before
            // delegating, so this needs an active WCF web request.
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
            return InstancePressLine(exportinputcon.MapServer)._DrawPressLine(exportinputcon, strLayerIDs, strFldIDs);
        }

        public StreamResult _GetStreamInfo(ExportInputCon exportinputcon, string strLayerIDs)
        {
            return InstanceStream(exportinputcon.MapServer)._GetStreamInfo(exportinputcon, strLayerIDs);
        }
        #endregion

        #region IServiceBehavior 成员

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        { }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by all dispatchers, so faults from every endpoint of
            // the host pass through it.
            IErrorHandler handler = new FaultErrorHandler();
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(handler);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        { }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        { }
        #endregion
    }
}
