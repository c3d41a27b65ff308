using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_Security
{
    public class ProjectService : IServiceLawer, IDisposable, IServiceBehavior
    {
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        public string GetServiceDic()
        {
            //首先获得当前路径
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // For Foo.dll the result is ServicesPath followed directly by Foo, with no separator
            // inserted, so ServicesPath must already end with one.
            return EnvironmentTool.ServicesPath + dllName;
        }
        public string GetAssemblyFilePath()
        {
            //首先获得当前路径
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // For Foo.dll this gives ConfCenterCityInterface\Assembly\Foo\Assembly.xml.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + dllName + "\\Assembly.xml";
        }
        public string GetConfigDic()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // Ends with a backslash so that callers can append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + dllName + "\\";
        }
        /// <summary>
        /// 得到一个ProjectFactory的实例
        /// </summary>
        /// <returns></returns>
        protected IProjectFactory InstanceSmallProjectBox()
        {
            // The plug-in is resolved from the Assembly.xml in the folder named after this DLL,
            // together with the "ProjectPlan" key.
            return AssemblyTool.IPlugInstance<IProjectFactory>(GetAssemblyFilePath(), "ProjectPlan", "");
        }

        #region IServiceBehavior 成员
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

            // A single handler instance is shared by every dispatcher, so it handles errors on all
            // endpoints of the host.
            IErrorHandler errorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcherBase dispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                // The cast assumes every dispatcher is a ChannelDispatcher; any other kind would
                // throw InvalidCastException here.
                ChannelDispatcher channelDispatcher = (ChannelDispatcher)dispatcherBase;
                channelDispatcher.ErrorHandlers.Add(errorHandler);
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
