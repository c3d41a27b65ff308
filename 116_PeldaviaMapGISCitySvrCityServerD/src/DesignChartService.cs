/*
 * Base class for the design-chart service. It derives file and configuration paths from the
 * location of the running assembly and loads the IDesignChartFactory plug-in from an Assembly.xml
 * under the configuration centre. As a WCF service behaviour, it adds one FaultErrorHandler to
 * every channel dispatcher of the host when dispatch behaviours are applied.
 */
using System;
using System.Reflection;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel;
using Peldavia.Interface.ControlHost.Model;
using System.Collections.ObjectModel;

namespace Peldavia.MapGISCitySvr.CityServer_DesignChart
{
    public class DesignChartService : IServiceLawer, IDisposable, IServiceBehavior
    {
        public string GetDllFullName()
        {
            string name = Assembly.GetExecutingAssembly().CodeBase;

            name = name.Replace("file:///", "");
            return name;
        }

        public string GetServiceDic()
        {
            string servicecode = Path.GetFileNameWithoutExtension(GetDllFullName());
            // The plain file name is appended directly to ServicesPath, so the result has a
            // separator only if ServicesPath ends with one.
            string path = EnvironmentTool.ServicesPath + servicecode;

            return path;
        }

        public string GetAssemblyFilePath()
        {
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        }

        public string GetConfigDic()
        {
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf" + @"\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }

        protected IDesignChartFactory InstanceSmallProjectBox()
        {
            // The factory is loaded from the Assembly.xml whose folder matches this assembly's
            // file name, so a renamed DLL reads a different file.
            return AssemblyTool.IPlugInstance<IDesignChartFactory>(GetAssemblyFilePath(), "Project", "");
        }


        #region IServiceBehavior 成员

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// A single handler instance is shared by all dispatchers of the host. Faults from any
        /// endpoint therefore go through the same FaultErrorHandler.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler errorShow = new FaultErrorHandler();
            foreach (ChannelDispatcherBase channelDisp in serviceHostBase.ChannelDispatchers)
            {
                ChannelDispatcher channelDispatcher = (ChannelDispatcher)channelDisp;
                channelDispatcher.ErrorHandlers.Add(errorShow);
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
