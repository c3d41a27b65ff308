/*
 * Base class for the audit REST service. Its helpers derive the service directory, assembly
 * descriptor path and config folder from the file name of the running DLL. A plug-in factory is
 * loaded from that descriptor. As a service behavior, it installs a fault error handler on every
 * channel dispatcher when the host applies dispatch behaviors. The other behavior hooks and
 * Dispose do nothing.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.RalteTecCitySvr.Lawer.Base.Fault;
using System.IO;

namespace Peldavia.RalteTecCitySvr.CityServer_ProjectAudit_CALDEMEX
{
    /** 服务实现 */  
    public class ProjectAuditService : IServiceLawer, IDisposable, IServiceBehavior
    {

        /** 获取DLL文件名称 */  
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        /** 获取服务目录 */  
        public string GetServiceDic()
        {
            string strServerName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + strServerName;
        }
        /** 获取程序集文件 */  
        public string GetAssemblyFilePath()
        {
            string strServerName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            // This builds the interface config root, then Assembly, then the DLL name folder, then
            // Assembly.xml; InstanceSmallProjectBox loads the factory from that descriptor.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly" + "\\" + strServerName + "\\" + "Assembly.xml";
        }
        /** 获取配置文件夹 */  
        public string GetConfigDic()
        {
            string strServerName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            // The trailing separator lets callers append a file name directly to the returned
            // folder path.
            return EnvironmentTool.ConfCenterCityInterface + "\\" + "Conf" + "\\" + strServerName + "\\";
        }

        /** 获取程序集 */  
        protected IProjectAuditFactory InstanceSmallProjectBox()
        {
            return AssemblyTool.IPlugInstance<IProjectAuditFactory>(GetAssemblyFilePath(), "Project", "");
        }


        #region IServiceBehavior 成员
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler faultHandler = new FaultErrorHandler();
            // One handler instance is shared by all dispatchers. Each dispatcher is cast to
            // ChannelDispatcher, so a dispatcher of any other type would throw
            // InvalidCastException.
            foreach (ChannelDispatcherBase chDispatcher in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)chDispatcher).ErrorHandlers.Add(faultHandler);        // Add our faulty handler to the dispatchers collection
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

        }

        #endregion


        #region IDisposable 成员

        public void Dispose()
        {

        }

        #endregion
    }
}
