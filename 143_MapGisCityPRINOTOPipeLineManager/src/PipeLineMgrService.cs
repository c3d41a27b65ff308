/*
 * Hosts the pipe-line service as a plug-in. It finds where its own DLL lives and, from that file
 * name, builds the service folder, the Assembly.xml path and the config folder under the
 * EnvironmentTool locations. InstanceSmallProjectBox loads an IPipeLineMgrFactory through
 * AssemblyTool using that Assembly.xml path. As a service behavior, it attaches one
 * FaultErrorHandler to every channel dispatcher when the host applies dispatch behaviors. The
 * other behavior hooks and Dispose do nothing.
 */
using System;
using System.Reflection;
using System.IO;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MapGisCity_PRINOTO_PipeLineManager;
namespace MapGisCity_PRINOTO_PipeLineManager.Code
{
    public class PipeLineMgrService : Peldavia.MapGISCitySvr.Lawer.Base.IServiceLawer, System.IDisposable, IServiceBehavior
    {        
        public string GetDllFullName()
        {
            string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            return codeBase.Replace("file:///", "");
        }
        public string GetServiceDic()
        {
            // The DLL name without its extension is the key every path below is built from, so
            // renaming the DLL moves all of them.
            string serviceName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + serviceName;
        }
        public string GetAssemblyFilePath()
        {
            // The path is joined with Windows backslashes, giving Interface\Assembly\<dll
            // name>\Assembly.xml under the configuration root.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }
        public string GetConfigDic()
        {
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }

        protected IPipeLineMgrFactory InstanceSmallProjectBox()
        {
            // Passes the Assembly.xml path together with "Project" and an empty string; no factory
            // exists until this method is called.
            return Peldavia.MapGISCitySvr.Lawer.Base.AssemblyTool.IPlugInstance<IPipeLineMgrFactory>(GetAssemblyFilePath(), "Project", "");
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<System.ServiceModel.Description.ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }



        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            // One handler instance is created and shared by all the channel dispatchers.
            System.ServiceModel.Dispatcher.IErrorHandler errorHanlder = new Peldavia.MapGISCitySvr.Lawer.Base.FaultErrorHandler();
            foreach (ChannelDispatcher chanDisp in serviceHostBase.ChannelDispatchers)
            {
                chanDisp.ErrorHandlers.Add(errorHanlder);
            }

        }

        public void Validate(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {

        }
        public void Dispose()
        {

        }
    }
}
