/*
 * Plugs the meter-list service into the host framework and attaches shared WCF error handling. All
 * of its path helpers start from the running assembly's file name, with the extension removed.
 * They combine that name with EnvironmentTool roots to find the service folder, the config folder
 * and the Assembly.xml that AssemblyTool reads to create the factory. As a service behavior, it
 * adds one FaultErrorHandler instance to every channel dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapGisCity_PRINOTO_MeterListMaintenance.Code
{
    /// <summary>
    /// 核心部分，所有规则都在此处进行定义
    /// </summary>
    public class MeterListMaintenanceService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 获取服务名(获取此DLL的名字)
        /// </summary>
        /// <returns>此构件的名字</returns>
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }


        /// <summary>
        /// 得到服务具体的目录
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            string serviceName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // Concatenates without adding a separator, so ServicesPath must already end with one.
            return EnvironmentTool.ServicesPath + serviceName;
        }


        /// <summary>
        /// 得到服务配置文件的目录
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // Builds <ConfCenterCityInterface>\Assembly\<name>\Assembly.xml, where name is the DLL
            // name without its extension.
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        }


        /// <summary>
        /// 获得该服务配置信息所在的文件夹 
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }

        /// <summary>
        /// 获取JSON视图实例
        /// </summary>
        /// <returns></returns>
        protected IMeterListMaintenanceFactory InstanceSmallProjectBox()
        {
            // Loads the factory through AssemblyTool from the Assembly.xml path computed above,
            // using the key "Project".
            return AssemblyTool.IPlugInstance<IMeterListMaintenanceFactory>(GetAssemblyFilePath(), "Project", "");
        }
        #region IServiceBehavior 成员
        /// <summary>
        /// 增加绑定参数;第2本书286页，规范接口类
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">服务主机</param>
        /// <param name="endpoints">服务点</param>
        /// <param name="bindingParameters">绑定参数</param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// 应用调度行为:负责把自定义类FaultExceptionHandler挂到所有通道调度器的ErrorHandlers 上去，从而实现“异常拦截”
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">服务主机</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by every dispatcher, so it must handle calls
            // from several channels at once.
            var faultErrorHandler = new FaultErrorHandler();

            foreach (ChannelDispatcher cd in serviceHostBase.ChannelDispatchers)
            {
                // WCF calls the ErrorHandlers of the dispatcher when an operation throws, so every
                // endpoint channel gets the same handling.
                cd.ErrorHandlers.Add(faultErrorHandler);
            }
        }

        /// <summary>
        /// 验证:第2本书287页，规范接口类
        /// </summary>
        /// <param name="serviceDescription">服务描述</param>
        /// <param name="serviceHostBase">服务主机</param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
        #endregion

        /// <summary>
        /// Dispose的中间存储
        /// </summary>
        public void Dispose()
        {
        }

    }
}
