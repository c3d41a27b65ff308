/*
 * Base class for the project-plan service that finds the service's own files from the executing
 * assembly's location and installs a fault handler. GetDllFullName yields the assembly path. The
 * other helpers join that file's extension-less name onto EnvironmentTool roots.
 * ApplyDispatchBehavior adds one FaultErrorHandler to every channel dispatcher, while the
 * remaining behavior methods and Dispose do nothing.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceModel.Description;
using Peldavia.MapGISCitySvr.Lawer;
using System.Collections.ObjectModel;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectPlan
{
    public class ProjectService : IServiceLawer, IDisposable, IServiceBehavior
    {
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        public string GetServiceDic()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // No separator is inserted, so ServicesPath needs its own trailing one: D:\Services\
            // and X.dll give D:\Services\X.
            string serviceDic = EnvironmentTool.ServicesPath + dllName;
            return serviceDic;
        }


        /// <summary>
        /// 获取程序集存放地址
        /// </summary>
        /// <returns> </returns>
        public string GetAssemblyFilePath()
        {
            // For X.dll this yields <ConfCenterCityInterface>\Assembly\X\Assembly.xml.
            string confPath = EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
            return confPath;
        }

        /// <summary>
        /// 获取配置目录
        /// </summary>
        /// <returns> </returns>
        public string GetConfigDic()
        {
            // The result ends with a backslash so callers can append file names directly.
            string confPath = EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
            return confPath;
        }


        protected IProjectFactory InstanceSmallProjectBox()
        {
            // Asks AssemblyTool for an IProjectFactory, using the Assembly.xml path from
            // GetAssemblyFilePath and the key ProjectPlan.
            IProjectFactory push = AssemblyTool.IPlugInstance<IProjectFactory>(GetAssemblyFilePath(), "ProjectPlan", "");
            return push;
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by all dispatchers, so it should keep no per-request
            // state.
            IErrorHandler errorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcherBase dispatch in serviceHostBase.ChannelDispatchers)
            {
                // The cast expects every dispatcher to be a ChannelDispatcher. Any other
                // ChannelDispatcherBase subtype would throw InvalidCastException.
                ChannelDispatcher channelDispatch = (ChannelDispatcher)dispatch;
                channelDispatch.ErrorHandlers.Add(errorHandler);
            }
        }

        public void Validate(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase)
        {

        }

        /// <summary>
        /// There is nothing to release because the class declares no fields.
        /// </summary>
        public void Dispose()
        {
          
        }
    }
}
