/*
 * Base class for the project service that places it in the host's plugin layout and installs error
 * handling. Its paths come from the executing assembly's file name: the service directory, the
 * Assembly.xml descriptor used to load an IProjectFactory plugin, and the configuration directory.
 * As a WCF service behavior, it attaches one FaultErrorHandler to every channel dispatcher when
 * the host opens. The remaining interface members do nothing.
 */
using System;
using System.ServiceModel;
using System.Reflection;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Json;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_Project
{
    public class ProjectService :IServiceLawer, IDisposable, System.ServiceModel.Description.IServiceBehavior
    {
        //服务模块交互 -- 客户端响应【开始】-- 固定格式子程序
        public string GetDllFullName()
        {
            string dllNmae = System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Replace(@"file:///", "");
            return dllNmae;
        }
        public string GetServiceDic()
        {
            // Only the file name without extension is kept, X for X.dll, and it is appended to
            // EnvironmentTool.ServicesPath.
            string stringDllName = System.IO.Path.GetFileNameWithoutExtension(((IServiceLawer)this).GetDllFullName());
            return stringDllName = EnvironmentTool.ServicesPath + stringDllName; ;
        }
        public string GetAssemblyFilePath()
        {
            string stringDllName = System.IO.Path.GetFileNameWithoutExtension(((IServiceLawer)this).GetDllFullName());
            // For assembly X the descriptor path is
            // ConfCenterCityInterface\Assembly\X\Assembly.xml.
            string xmlpath = EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + stringDllName + "\\" + "Assembly.xml";
            return xmlpath;
        }
        public string GetConfigDic()
        {
            string stringDllName = System.IO.Path.GetFileNameWithoutExtension(((IServiceLawer)this).GetDllFullName());
            return EnvironmentTool.ConfCenterCityInterface + "\\" + "Conf\\" + stringDllName + "\\";
        }
        //服务模块交互 -- 客户端响应【结束】

        protected IProjectFactory InstanceSmallProjectBox() 
        {
            // Loads the factory described by that Assembly.xml under the key Project.
            return AssemblyTool.IPlugInstance<IProjectFactory>(((IServiceLawer)this).GetAssemblyFilePath(), "Project", "");
        }

        #region IServiceBehavior 成员

        public void AddBindingParameters(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<System.ServiceModel.Description.ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }
        /// <summary>
        /// 提供服务异常友好提示
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        public void ApplyDispatchBehavior(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by all dispatchers.
            System.ServiceModel.Dispatcher.IErrorHandler myErrorHander = new FaultErrorHandler();

            foreach (System.ServiceModel.Dispatcher.ChannelDispatcher chanDispatcher in serviceHostBase.ChannelDispatchers)
            {
                chanDispatcher.ErrorHandlers.Add(myErrorHander);
            }
        }
        public void Validate(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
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
