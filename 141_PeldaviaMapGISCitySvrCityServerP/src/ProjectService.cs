/*
 * Base class for the project-bag service: it works out file-system paths from the location of its
 * own assembly and installs a shared error handler on every channel dispatcher when the host
 * opens. GetDllFullName supplies the assembly path. The other path methods take the file name
 * without its extension from that path and join it to EnvironmentTool roots. The remaining
 * IServiceBehavior hooks and IDisposable are implemented with empty bodies.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Reflection;


namespace Peldavia.MapGISCitySvr.CityServer_ProjectBagBaseInfo
{
    public class ProjectService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region 获取配置信息

        public string GetDllFullName()
        {
            return (Assembly.GetExecutingAssembly().CodeBase).Replace("file:///", "");
        }

        /// <summary>
        /// 获取当前服务的工作目录，
        /// 以配置的MapGISLibService***运行时文件夹为标准
        /// ***代表org，com，gov
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            // Plain concatenation with no separator: for X.dll the result is ServicesPath + "X",
            // so ServicesPath must already end with a separator.
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + dllName;
        }

        #region 配置文件目录操作

        /// <summary>
        /// 获取服务位置目录+配置文件目录(格式Center\\Assembly\\***)
        /// 一般在普通服务和静态类被使用
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // For X.dll this yields ConfCenterCityInterface + "\Assembly\X\Assembly.xml".
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + dllName + "\\Assembly.xml";
        }

        /// <summary>
        /// 获取服务位置目录+配置文件目录(格式Center\\Conf\\***)
        /// 一般在elementManger被使用
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // Ends with a backslash so callers can append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + dllName + "\\";
        }

        #endregion

        #endregion

        #region 相关功能接口

        #region 项目快和小盒子的功能接口

        protected IProjectFactory InstanceSmallProjectBox()
        {
            // Asks AssemblyTool for an IProjectFactory, passing the Assembly.xml path from
            // GetAssemblyFilePath and the name "ProjectBagBaseInfo".
            return AssemblyTool.IPlugInstance<IProjectFactory>(GetAssemblyFilePath(), "ProjectBagBaseInfo", "");
        }

        #endregion

        #endregion

        #region IServiceBehavior成员

        /// <summary>
        /// 改接口作用于服务初始化时，在宿主时候进行绑定设置
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection bindingParameters)
        {
        }


        /// <summary>
        /// 改接口作用于服务初始化时，在对象初始化后进行设置
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase)
        {
            // One FaultErrorHandler instance is shared by all dispatchers. The cast assumes every
            // entry in ChannelDispatchers is a ChannelDispatcher; any other type would throw
            // InvalidCastException.
            IErrorHandler pErrorHander = new FaultErrorHandler();
            foreach (var cdBase in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)cdBase).ErrorHandlers.Add(pErrorHander);
            }
        }

        /// <summary>
        /// 改接口作用于服务初始化时，在对象初始化前进行验证和检查
        /// </summary>
        public void Validate(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase)
        {
        }

        #endregion

        #region IDisposable成员

        /// <summary>
        /// There is nothing to release, since the class declares no fields.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
