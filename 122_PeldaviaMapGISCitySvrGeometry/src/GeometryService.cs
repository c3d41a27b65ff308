/*
 * Base class for the REST endpoint. It finds its own assembly file, builds configuration paths
 * from that file name and the EnvironmentTool roots, and passes the resulting Assembly.xml path to
 * AssemblyTool.IPlugInstance to get an IGeometryFactory. Each geometry helper asks for that
 * factory again on every call and returns its result unchanged. As a service behavior it also adds
 * one FaultErrorHandler to every channel dispatcher when the host applies dispatch behaviors.
 */
using System;
using System.Management;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.GeoMethod;
using System.IO;
using System.Configuration;  //ConfigurationManager命名空间还要using上System.Configuration
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using LBase;
using System.Reflection;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.Geometry
{
    public class GeometryService : IServiceLawer, IServiceBehavior
    {
        #region IServiceCommon 成员
        public String GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        public String GetServiceDic()
        {
            // For Geo.dll this is ServicesPath + "Geo" by plain concatenation, so any separator
            // must already end ServicesPath.
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());

            return EnvironmentTool.ServicesPath + dllName;
        }
        public String GetAssemblyFilePath()
        {
            // For Geo.dll this gives ConfCenterCityInterface + \Assembly\Geo\Assembly.xml, the
            // file handed to the plugin lookup.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" +
                Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }
        public string GetConfigDic()
        {
            // For Geo.dll this gives ConfCenterCityInterface + \Conf\Geo\, ending with a backslash
            // so callers can append a file name.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }
        #endregion
        protected IGeometryFactory InstanceGeometry()
        {
            // No factory is kept in a field, so every geometry call repeats this lookup with the
            // same file, the name "Geometry" and an empty string.
            return AssemblyTool.IPlugInstance<IGeometryFactory>(GetAssemblyFilePath(), "Geometry", "");
        }

        public string _Trancoordinator_path(string inputwkid, string outputwkid, string pathpoints, ExportEnum type)
        {
            return InstanceGeometry()._Trancoordinator_path(inputwkid, outputwkid, pathpoints, type);
        }
        public Length _Calculatelength(string inputwkid, string pathpoints, ExportEnum type)
        {
            return InstanceGeometry()._Calculatelength(inputwkid, pathpoints, type);
        }
        public AreasAndLengths _Calcuateareaandlength(string inputwkid, string pathpoints, ExportEnum type)
        {
            return InstanceGeometry()._Calcuateareaandlength(inputwkid, pathpoints, type);
        }
        protected BufferResult _BufferCalculate(string ServerName, string strDotsInfo, string strLineInfo, string strRegInfo, double dradius)
        {
            return InstanceGeometry().BufferCalculate(ServerName, strDotsInfo, strLineInfo, strRegInfo, dradius);
        }

        /// <summary>
        /// IServiceBehavior requires this member; no binding parameters are added.
        /// </summary>
        public void AddBindingParameters(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<System.ServiceModel.Description.ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {

        }
        public void ApplyDispatchBehavior(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by all dispatchers. The cast expects every entry
            // to be a ChannelDispatcher and throws InvalidCastException if one is not.
            IErrorHandler errorHandle = new FaultErrorHandler();
            foreach (ChannelDispatcherBase chanDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                ChannelDispatcher chanDispatcher = (ChannelDispatcher)chanDispatcherBase;
                chanDispatcher.ErrorHandlers.Add(errorHandle);
            }
        }
        public void Validate(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {

        }
        public void Dispose()
        {

        }




    }
}
