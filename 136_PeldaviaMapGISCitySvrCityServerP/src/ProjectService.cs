/*
 * Base class for the project service: it finds this service's files from the path of its own
 * assembly and attaches error handling to the WCF host. The path helpers start from GetDllFullName
 * and use the DLL's file name without extension as the service key, joined to EnvironmentTool
 * roots. InstanceSmallProjectBox builds the IProjectFactory plug-in from the Assembly.xml path.
 * Inherited as an IServiceBehavior, the class adds a FaultErrorHandler to each channel dispatcher;
 * its other behavior and Dispose members are empty.
 */
using System;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Collections.ObjectModel;
using System.ServiceModel.Dispatcher;
using System.IO;
using System.Reflection;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCity.GudangBox.ProjectPatrolAndConstruction;
namespace Peldavia.MapGISCitySvr.CityServer_ProjectPatrolAndConstruction
{
    /// <summary>
    /// 管理业务服务基类
    /// </summary>
    public class ProjectService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region IServiceLawer 成员
        /// <summary>
        /// 返回该服务的名称（含路径）
        /// </summary>
        public string GetDllFullName()
        {
            string DllFullName = Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "").ToString();
            return DllFullName;
        }
        /// <summary>
        ///  返回该服务的文件夹路径
        /// </summary>
        public string GetServiceDic()
        {
            // For "C:/Svc/Bin/X.dll" the key is "X", giving EnvironmentTool.ServicesPath + "X"; no
            // separator is added here.
            string path = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + path;
        }
        /// <summary>
        /// 返回该服务的DLL插件Xml文件路径
        /// </summary>
        public string GetAssemblyFilePath()
        {
            // For the same DLL this gives <ConfCenterCityInterface>\Assembly\X\Assembly.xml;
            // GetConfigDic uses the same key and ends with a backslash.
            string AssemblyPath = EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\"
                  + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\" + "Assembly.xml";
            return AssemblyPath;
        }
        /// <summary>
        ///  返回该服务的服务配置目录
        /// </summary>
        public string GetConfigDic()
        {
            string ConfigDic = EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" +
                Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
            return ConfigDic;
        }
        /// <summary>
        /// 加载工程管理的插件
        /// </summary>
        /// <returns>IProjectFactory对象</returns>
        protected IProjectFactory InstanceSmallProjectBox()
        {
            string strWMSAssemblyPath = GetAssemblyFilePath();
            // Builds the plug-in described in that Assembly.xml under the name
            // "ProjectPatrolAndConstruction"; this method keeps no reference, so each call asks
            // for a new one.
            IProjectFactory father = AssemblyTool.IPlugInstance<IProjectFactory>(strWMSAssemblyPath, "ProjectPatrolAndConstruction", "");
            return father;
        }
        #endregion

        #region IServiceBehavior 成员

        /// <summary>
        /// 实现该功能以便按需将自定义行为传递到服务说明中。
        /// </summary>
        /// <param name="serviceDescription">服务的说明，已经构建，可以修改</param>
        /// <param name="serviceHostBase">正在构建的宿主</param>
        /// <param name="endpoints">服务的终结点</param>
        /// <param name="bindingParameters">绑定参数</param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }
        /// <summary>
        /// 实现该功能以更改执行时的组件。
        /// </summary>
        /// <param name="serviceDescription">服务的说明</param>
        /// <param name="serviceHostBase">正在构建的宿主</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by every dispatcher. The cast expects each entry to
            // be a ChannelDispatcher and throws for any other type.
            IErrorHandler faultHandler = new FaultErrorHandler();
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                ChannelDispatcher channelDispatcher = (ChannelDispatcher)channelDispatcherBase;
                channelDispatcher.ErrorHandlers.Add(faultHandler);
            }
        }
        /// <summary>
        /// 实现该方法可以对服务说明和服务宿主进行检验。
        /// </summary>
        /// <param name="serviceDescription">服务的说明</param>
        /// <param name="serviceHostBase">正在构建的宿主</param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) {}

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// 执行与释放或重置非托管资源相关的应用程序定义的任务。
        /// </summary>
        public void Dispose()
        {
           
        }

        #endregion
    }
}
