/*
 * Hosts the statistic service as a plug-in of the city service framework and adds service-wide
 * error handling. The path helpers all start from the location of the loaded assembly, and the
 * folder and file names are derived from the assembly's file name. The factory accessor reads its
 * plug-in from Assembly.xml at one of those paths. When WCF applies this behavior, it attaches one
 * fault handler to every channel dispatcher.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
namespace MapGisCity_PRINOTO_Statistic.Code
{
    /// <summary>
    /// 服务的宿主类，需要继承IServiceLawer接口。提供添加服务调用端的行为事件接口
    /// </summary>
    public class StatisticService:IServiceLawer, IDisposable, IServiceBehavior
    {
        #region IServiceLawer 成员
        public string GetDllFullName()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Replace(@"file:///", "");
        }

        /// <summary>
        /// 获取服务文件夹位置(…Services\MapGisCity_PRINOTO_Statistic)
        /// </summary>
        /// <returns>返回服务文件夹位置</returns>
        public string GetServiceDic()
        {
            String dllFullName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // No separator is inserted, so ServicesPath must already end with one. For Stat.dll
            // this gives ServicesPath followed by Stat.
            return EnvironmentTool.ServicesPath + dllFullName;
        }
        /// <summary>
        /// 获取节点目录文件Assembly.xml中类工厂扩展的文件全称(…ConfCenter\CityInterface\Assembly\MapGisCity_PRINOTO_Statistic\Assembly.xml)
        /// </summary>
        /// <returns></returns>
        public String GetAssemblyFilePath()
        {
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        }
        /// <summary>
        /// 获取服务配置文件夹位置(…ConfCenter\CityInterface\Conf\MapGisCity_PRINOTO_Statistic\)
        /// </summary>
        /// <returns>返回服务配置文件夹位置</returns>
        public string GetConfigDic()
        {
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }
        #endregion

        #region protect funcation
        /// <summary>
        /// 封装类工厂插件类实例
        /// </summary>
        /// <returns></returns>
        protected IStatisticFactory InstanceSmallProjectBox()
        {
            // Reads the plug-in from the Assembly.xml path above, passing the key "Project" and an
            // empty string.
            return AssemblyTool.IPlugInstance<IStatisticFactory>(this.GetAssemblyFilePath(), "Project", "");
        }
        #endregion

        #region IServiceBehavior 成员
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by all channel dispatchers of the host, so it
            // handles errors from every endpoint.
            IErrorHandler myErrorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcher mc in serviceHostBase.ChannelDispatchers)
            {
                mc.ErrorHandlers.Add(myErrorHandler);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void Dispose()
        {
        }
        #endregion
    }
}
